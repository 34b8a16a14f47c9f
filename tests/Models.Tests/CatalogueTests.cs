/*
 * Checks the catalogue models through their public behaviour: serial number strings built from a
 * prefix, a counter and a digit width, and how they step, widen, substitute the employee
 * placeholder and reset on a new suffix year. It also checks lookups by id, which either return
 * the known entry, fall back to a default or keep an unknown id, and the voltage band test for
 * diagnostic readings.
 */
using System;
using PrinoTo.Models;

namespace Models.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void SerialNumbersStepAndWiden()
        {
            var sn = new SerialNumberVM { PrefixID = 100, Prefix = "SN", DataBegin = 99, DataDigit = 2, DataIncrement = 1 };
            Assert.Equal("SN99", sn.CurrentSerialNumberString);
            // Stepping 99 by 1 gives 100, which needs three digits, so the string widens past
            // DataDigit 2 instead of being cut.
            Assert.Equal("SN100", sn.NextSerialNumber is SerialNumberVM next ? next.CurrentSerialNumberString : null);
            Assert.Equal("SN099", ((SerialNumberVM)sn.PreviousSerialNumber).CurrentSerialNumberString);

            // The %EmployeeID% placeholder is left out while EmployeeID is unset and becomes "42"
            // once set, while Prefix keeps the raw template.
            var byEmployee = new SerialNumberVM { PrefixID = 100, Prefix = "SN%EmployeeID%", DataBegin = 99, DataDigit = 2, DataIncrement = 1 };
            Assert.Equal("SN99", byEmployee.CurrentSerialNumberString);
            byEmployee.EmployeeID = "42";
            Assert.Equal("SN4299", byEmployee.CurrentSerialNumberString);
            Assert.Equal("SN%EmployeeID%", byEmployee.Prefix);

            var field = new SerialField();
            string changed = null;
            field.PropertyChanged += (o, e) => changed = e.PropertyName;
            field.Name = "Lot";
            Assert.Equal(nameof(SerialField.Name), changed);
        }

        [Fact]
        public void SuffixDateRolloverResetsByItsOwnFlag()
        {
            string year = DateTime.Now.ToString("yyyy");
            // The saved suffix value "1999" is an earlier year, so each string ends with the
            // current year.
            Func<bool, bool, SerialNumberVM> make = (preReset, suffReset) => new SerialNumberVM
            {
                ID = "saved",
                SuffixID = 200,
                SuffIndentifierID = 100,
                SuffStyleID = 100200,
                SuffIndentifierValue = "1999",
                PreReset = preReset,
                SuffReset = suffReset,
                DataBeginOrigin = 1,
                DataBegin = 57,
                DataDigit = 3,
            };
            // Only SuffReset restarts the counter at DataBeginOrigin (1 becomes "001"); PreReset
            // alone keeps 57.
            Assert.Equal("001" + year, make(false, true).CurrentSerialNumberString);
            Assert.Equal("057" + year, make(true, false).CurrentSerialNumberString);
        }

        [Fact]
        public void DiagnosticCatalogueAndBand()
        {
            Assert.Equal(2100, DiagnosticModuleParameters.Parse(2100).Id);
            // An unknown id such as 3 falls back to id 0.
            Assert.Equal(0, DiagnosticModuleParameters.Parse(3).Id);
            // 27 V ± 5 %: 25.65 V to 28.35 V, both bounds inside.
            Assert.False(DiagnosticInfoRange.Sys24VPowerVoltage.IsError("28.35"));
            Assert.True(DiagnosticInfoRange.Sys24VPowerVoltage.IsError("28.4"));
            // Text that is not a number counts as an error.
            Assert.True(DiagnosticInfoRange.Sys24VPowerVoltage.IsError("n/a"));
        }

        [Fact]
        public void RecommendedSetPointsAndCatalogues()
        {
            Assert.True(SetPointRecommend.IsRecommendSetPoint("419.527", out string label));
            Assert.Equal("Zn", label);
            // A trailing zero makes the text differ, so it is not matched.
            Assert.False(SetPointRecommend.IsRecommendSetPoint("419.5270", out label));
            Assert.Equal(TemperatureSourceMold.ConST, TemperatureSourceMold.Parse(TemperatureSourceMold.ConST.Id));
            // An unlisted id is kept, not replaced by a default.
            Assert.Equal("0123456789abcdef", TemperatureSourceMold.Parse("0123456789abcdef").Id);
            Assert.Equal(TemperatureSourceUsbConfig.RTC, TemperatureSourceUsbConfig.Parse(TemperatureSourceUsbConfig.RTC.Id));
            // An out-of-range value gives the default mode.
            Assert.Equal(LowPowerTimeMode.GetDefaultValue(), LowPowerTimeMode.Parse(-12345));
            Assert.Equal(ReferenceSensorType.STC, ReferenceSensorType.GetConfigurableDeviceByID("10003"));
            Assert.Equal(PrinoTo.Configuration.SensorType.TC, ReferenceSensorType.STC.SensorType);
            Assert.All(AppCenterInfo.GetTypeList(), a => Assert.Equal(PrinoTo.Models.Interface.FunctionState.Unknown, a.State));
        }
    }
}
