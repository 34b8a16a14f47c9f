/*
 * Runs the humidity/temperature module code against a simulated probe on a pseudo-terminal. The
 * first test works at command level; the others go through the connection service and NngMgr's
 * conversions. Each test owns its own pty and client, stopping the service and disconnecting the
 * client in finally.
 */
using Backend.Tests;
using Obdalio.Business;
using Obdalio.Business.THModule;
using Obdalio.Business.THModule.Commands;
using Obdalio.Core;
using Obdalio.Protocols.Universal;
using Xunit;
using ZALVOTRA.BLL.NngManeger;
using ZALVOTRA.Common;

namespace Modules.Tests
{
    public class HTModuleTests
    {
        /// <summary>
        /// Polls every 100 ms until the deadline, then checks once more so that a condition that
        /// turns true right at the timeout still counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int timeoutMs)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void Commands_ParseLiveDataSerialAndCalibrationWrittenBack()
        {
            using var pty = new ProbeOnPty();
            var client = pty.Connect();
            try
            {
                var commParams = new HTMCommParams(new iUniversalDispatcher(client), 99);
                // The firmware version is read first because the feature that picks the command
                // set is built from it.
                Assert.True(HTModuleCommands.GetFirmwareVersion(commParams, out var version));
                var commands = HTModuleCommandsFactory.GetCommands(new HTModuleFeature(new XVersion(version)), commParams);
                Assert.Equal(HTModelCategory.HC2A_S, commands.Feature.Category);

                Assert.True(commands.GetSerialNumber(out var sn));
                Assert.Equal("HTP00001", sn);
                Assert.True(commands.ReadLiveData(out var live));
                // The live data list carries the humidity value at index 0, its unit at 1 and the
                // temperature unit at 4.
                Assert.Equal("%RH", live[1]);
                Assert.InRange(float.Parse(live[0], System.Globalization.CultureInfo.InvariantCulture), 30, 60);
                Assert.Equal("C", live[4]);

                var measured = new float[] { 11.5f, 52.25f, 88f };
                var standard = new float[] { 10f, 50f, 90f };
                // Standard values go first in the call, and ReadCalData returns the measured
                // values before the standard ones. The stored date is today in yyyy-MM-dd form.
                Assert.True(commands.CalAllPoints(standard, measured));
                Assert.True(commands.ReadCalData(out var raw, out var std, out var date));
                Assert.Equal(measured, raw);
                Assert.Equal(standard, std);
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), date);

                Assert.True(commands.DeleteCalData());
                // Once deleted, reading calibration data reports false.
                Assert.False(commands.ReadCalData(out raw, out std, out date));
            }
            finally
            {
                client.Disconnect();
            }
        }

        [Fact]
        public void ConnectionService_GoesOnlineWithReadings_AndOfflineWhenTheProbeStops()
        {
            using var pty = new ProbeOnPty();
            var client = pty.Connect();
            // The version string is given directly, so the service does not have to query it
            // first.
            var service = new HTMDirectConnectionService("CH3", client, new XVersion("HC2A-S V1.7"));
            try
            {
                service.Start();
                Assert.True(WaitFor(() => service.HTModule.IsOnline, 10000));
                // The module id is "HTM@" followed by the probe's serial number.
                Assert.Equal("HTM@HTP00001", service.HTModule.Id);
                Assert.True(WaitFor(() => !double.IsNaN(service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value), 5000));
                Assert.Equal(SignalCategory.Humidity, service.HTModule.Channel.Signal);
                Assert.Equal("%RH", service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText);

                // When the probe stops, the module is expected to go Offline within 10 s. The
                // service then stops running by itself within 3 s.
                pty.StopProbe();
                Assert.True(WaitFor(() => service.HTModule.ModuleStatus == ModuleStatus.Offline, 10000));
                Assert.True(WaitFor(() => !service.IsRunning, 3000));
            }
            finally
            {
                service.Stop();
                client.Disconnect();
            }
        }

        [Fact]
        public void LiveDataAndModuleInfo_OfAnOnlineProbe()
        {
            // Unlike the other tests in this class, this one first switches to the temporary
            // config.
            BackendHost.UseTempConfig();
            using var pty = new ProbeOnPty();
            var client = pty.Connect();
            var service = new HTMDirectConnectionService("CH3", client, new XVersion("HC2A-S V1.7"));
            try
            {
                service.Start();
                Assert.True(WaitFor(() => service.HTModule.IsOnline && !double.IsNaN(service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value), 10000));

                var data = NngMgr.GetHTMLiveData(service);
                Assert.Equal("CH3", data.Name);
                Assert.Equal(pty.PortName, data.PortName);
                Assert.Equal(ModuleType.Humidity, data.MType);
                Assert.Equal("%RH", data.UnitText);
                Assert.InRange(data.Value, 30, 60);
                // The temperature comes as exactly one extend info string. It is parsed with the
                // invariant culture and expected to be 20–26.
                var temperature = data.NngExtendInfos.Single(o => o.Tag == ExtendInfoType.Temperature);
                Assert.InRange(double.Parse(temperature.Value, System.Globalization.CultureInfo.InvariantCulture), 20, 26);

                var info = NngMgr.HTModuleToNngModuleInfo(service.HTModule);
                Assert.Equal("HTP00001", info.SN);
                // The probe's channel is expected to expose two functional items.
                Assert.Equal(2, info.Channel.FunctionalItems.Count);
            }
            finally
            {
                service.Stop();
                client.Disconnect();
            }
        }
    }
}
