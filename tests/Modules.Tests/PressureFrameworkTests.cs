/*
 * Tests that drive one pressure channel by hand and check what its functional item reports.
 * NewItem builds a module's channel with a single functional item over a kPa range. Each test then
 * sets display parameters or a process-function config, and pushes raw readings in with
 * SetProcessValues. It then checks the value, the texts, the range or the stable flag that the
 * item's variable manager and channel show. The last test checks temperature unit conversion on
 * its own, with no channel.
 */
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Xunit;

namespace Modules.Tests
{
    /// <summary>A pressure channel of a module with no sensor, fed by hand, as the backend's virtual channel is.</summary>
    public class PressureFrameworkTests
    {
        /// <summary>
        /// Gives each test a fresh module, so no config carries over between tests. The channel
        /// gets its item list before its variable and function managers are initialized, and the
        /// item is returned for the test to work on.
        /// </summary>
        private static PressureFunctionalItem NewItem(out PressureChannel channel, PressureType pType = PressureType.G)
        {
            var module = new TelveriaPressureModule("Test", true);
            channel = module.Channel;
            // The range is gauge or absolute as pType says, in kPa with 700 as its upper value.
            // The unit test reads that value back as 101.526 psi.
            var range = new TPressureRange("InnerRange", pType, PressureUnit.kPa, -100, 700, 5, 5, new TTextualAccuracy("0.02%FS"), new TPressureRangeOption(4, 6));
            var item = new PressureFunctionalItem(Guid.NewGuid(), channel, range);
            channel.SetFunctionalItems(new IFunctionalItem[] { item });
            channel.InitializeProcessVariableManager();
            channel.InitializeProcessFunctionManager();
            return item;
        }

        [Fact]
        public void UnitChange_ConvertsTheReadingAndTheRange()
        {
            var item = NewItem(out var channel);
            // Switches the display to psi. The reading pushed next stays in kPa, so the item has
            // to convert it.
            Assert.True(item.SetParameters(PressureType.G, PressureUnit.psi, 6));
            channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 100.0 });

            // 100 kPa × 0.14503774 psi/kPa gives 14.503774, and the text rounds it to 14.504 with
            // the unit text "psi G".
            Assert.Equal(14.503774, item.VarMgr.Ref.PV.Value, 5);
            Assert.Equal("14.504", item.VarMgr.Ref.PV.ValueText);
            Assert.Equal("psi G", item.VarMgr.Ref.PV.UnitText);
            // The range follows the display unit: 700 kPa × 0.14503774 gives 101.526 psi.
            Assert.Equal(101.526, item.Range.URV, 3);
            // The same type and unit with a third argument of 7 is refused with false.
            Assert.False(item.SetParameters(PressureType.G, PressureUnit.psi, 7));
        }

        [Fact]
        public void AbsoluteReading_ShownAsGauge_LosesTheAtmosphere()
        {
            var item = NewItem(out var channel, PressureType.A);
            item.SetParameters(PressureType.G, PressureUnit.kPa, 5);
            channel.SetProcessValues(PressureType.A, PressureUnit.kPa, new[] { 200.0 });
            // A 200 kPa absolute reading shown as gauge loses AtmosphericPressure.Value_kPa, to
            // six places.
            Assert.Equal(200 - AtmosphericPressure.Value_kPa, item.VarMgr.Ref.PV.Value, 6);
        }

        [Fact]
        public void Tare_InKPa_IsTakenOffAReadingShownInBar()
        {
            var item = NewItem(out var channel);
            item.SetParameters(PressureType.G, PressureUnit.bar, 5);
            // The tare is given in kPa while the display is in bar. A 300 kPa reading less the 50
            // kPa tare gives 250 kPa, that is 2.5 bar. The statistics report the tare in the
            // display unit, 0.5 bar.
            item.FuncMgr.configHelper.SetTareConfig(new TareConfig { Enable = true, TareValue = 50, Unit = PressureUnit.kPa });
            channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 300.0 });

            Assert.Equal(2.5, item.VarMgr.Ref.PV.Value, 9);
            Assert.Equal(0.5, item.Statistics.TareValue, 9);
        }

        [Fact]
        public void Stability_ComesAfterTheWindowWithinTheLimit_AndGoesWhenTheReadingMoves()
        {
            var item = NewItem(out var channel);
            // Stable means readings stay within 0.05 kPa for 0.3 s. The handler below records
            // every change of the stable flag in order.
            item.FuncMgr.configHelper.SetStabilityConfig(new StabilityConfig { Enable = true, StabilityValue = 0.05, StabilityUnit = PressureUnit.kPa, StabilityTimeSeconds = 0.3 });
            var changes = new List<bool>();
            channel.OnStableStatusChanged += (ch, stabled) => changes.Add(stabled);

            // Five readings 100 ms apart rise by 0.001 kPa each, a spread of 0.004 kPa. That is
            // well inside the limit and lasts past the 0.3 s window.
            for (int i = 0; i < 5; i++)
            {
                channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 100.0 + i * 0.001 });
                Thread.Sleep(100);
            }
            Assert.True(item.IsStabled);
            // A 1 kPa jump is beyond the 0.05 kPa limit, so the stable flag drops on this very
            // reading. The event list then holds exactly one true and one false.
            channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 101.0 });
            Assert.False(item.IsStabled);
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void Filter_FirstOrderApproaches_QuickFollowJumps()
        {
            var item = NewItem(out var channel);
            // QuickFollow with factor 0.5 halves each step, unless the step exceeds MaxDelta (10
            // kPa), in which case the output jumps straight to the reading.
            item.FuncMgr.configHelper.SetFilterConfig(new FilterConfig { Enable = true, FilterType = Obdalio.Business.ProcessFunctions.FilterType.QuickFollow, FirstOrderFilterFactor = 0.5, MaxDelta = 10, MaxDeltaUnit = PressureUnit.kPa });
            channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 100.0, 104.0 });
            // From 100, the reading 104 gives 100 + 0.5 × (104 − 100) = 102 shown. The filter's
            // TargetVar keeps the unfiltered 104.
            Assert.Equal(102, item.VarMgr.Ref.PV.Value, 9);
            Assert.Equal(104, item.FuncMgr.GetProcessFunction<Obdalio.Business.ProcessFunctions.Filter>().TargetVar.Value, 9);

            // 300 − 102 = 198 kPa is over the 10 kPa MaxDelta, so the output follows to 300 at
            // once.
            channel.SetProcessValues(PressureType.G, PressureUnit.kPa, new[] { 300.0 });
            Assert.Equal(300, item.VarMgr.Ref.PV.Value, 9);
        }

        [Fact]
        public void TemperatureConversion_KeepsItsOffset()
        {
            // Temperature conversion keeps its offset: 100 °C × 9/5 + 32 = 212 °F, and 273.15 K −
            // 273.15 = 0 °C. Mixing a pressure unit with a temperature unit throws
            // ArgumentException.
            Assert.Equal(212, Units.Convert(100, TemperatureUnit.C, TemperatureUnit.F), 9);
            Assert.Equal(0, Units.Convert(273.15, TemperatureUnit.K, TemperatureUnit.C), 9);
            Assert.Throws<ArgumentException>(() => Units.Convert(1, PressureUnit.kPa, TemperatureUnit.C));
        }
    }
}
