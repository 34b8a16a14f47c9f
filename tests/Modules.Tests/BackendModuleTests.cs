/*
 * Calls the backend's remote handlers in NngMgr directly with hand-built requests and reads the
 * effect back through the same handlers or the module's own variables. Channel "1" is always the
 * first request parameter. A test that changes a CH1 setting puts the default back in finally, so
 * later tests see it unchanged. Because a change shows only in a later reading, NextReading
 * follows changes that alter the value.
 */
using Backend.Tests;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Xunit;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.NngManeger;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Remote;

namespace Modules.Tests
{
    /// <summary>
    /// The backend's module side in this process (no sockets): ModuleManager with its default two
    /// simulated pressure modules (CH1 gauge -100..700 kPa, CH2 absolute), config under a temporary
    /// folder. The tests share CH1, so they run one after another.
    /// </summary>
    [Collection("backend")]
    public class BackendModuleTests
    {
        private static PMDirectConnectionService CH1()
        {
            // Points the backend at the temporary config on every call before looking up the CH1
            // service.
            BackendHost.UseTempConfig();
            var service = ModuleManager.Instance.GetServices().OfType<PMDirectConnectionService>().First(o => o.Module.Name == "CH1");
            // Polls for up to 50 × 100 ms while the reading is NaN or no functional item is
            // selected yet. It returns the service even after a timeout, leaving later assertions
            // to fail.
            for (int i = 0; i < 50 && double.IsNaN(service.PModule.Channel.SelectedFunctionalItem?.VarMgr.Ref.PV.Value ?? double.NaN); i++)
                Thread.Sleep(100);
            return service;
        }

        /// <summary>Waits for the next reading (the modules read once a second by default).</summary>
        private static double NextReading(PMDirectConnectionService service)
        {
            // The PV is fetched again on each pass because the selected item's PV object can
            // change.
            var pv = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV;
            var old = pv.Value;
            // Waits up to 30 × 100 ms for a value that differs from the old one and is not NaN. A
            // NaN start keeps waiting, since NaN.Equals(NaN) is true. After the timeout it returns
            // whatever value is there.
            for (int i = 0; i < 30 && (pv.Value.Equals(old) || double.IsNaN(pv.Value)); i++)
            {
                Thread.Sleep(100);
                pv = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV;
            }
            return pv.Value;
        }

        private static NngRemoteResponse Remote(Func<NngRemoteRequest, NngRemoteResponse> handler, params string[] parameters)
        {
            var request = new NngRemoteRequest();
            // Parameters are appended in the given order, and the handler runs synchronously on
            // this thread.
            request.CommandParameter.AddRange(parameters);
            return handler(request);
        }

        [Fact]
        public void LiveData_OfAPressureModule_CarriesItsReadingRangeAndExtendInfo()
        {
            var data = NngMgr.GetPMLiveData(CH1());

            Assert.Equal("CH1", data.Name);
            Assert.True(data.IsOnline);
            Assert.Equal(ModuleType.Pressure, data.MType);
            Assert.Equal(NngPressureType.G, data.PType);
            // The simulated gauge reads between 200 and 300 in its default unit.
            Assert.InRange(data.Value, 200, 300);
            Assert.Contains("-100~700", data.RangeText);
            Assert.Contains(data.NngExtendInfos, o => o.Tag == ExtendInfoType.MaxValue);
        }

        [Fact]
        public void RemoteUnit_SetToPsi_ConvertsTheLiveReading()
        {
            var service = CH1();
            try
            {
                // After unit code 1141, the test expects the unit name psi and values divided by
                // 6.894757, so 200–300 becomes about 29.0–43.5.
                Assert.True(Remote(NngMgr.SetOnlineChannelUnit, "1", "1141").IsOK);
                NextReading(service);
                var data = NngMgr.GetPMLiveData(service);
                Assert.Equal("psi", data.UnitName);
                Assert.InRange(data.Value, 200 / 6.894757, 300 / 6.894757);
                var units = Remote(NngMgr.GetOnlineChannelUnit);
                // The unit response starts with the channel and then the unit code.
                Assert.Equal(new[] { "1", "1141" }, units.ResponseData.Take(2));
            }
            finally
            {
                // Restores unit code 1133, the code GetOnlineChannelPV reports by default, and
                // waits for a reading in it.
                Remote(NngMgr.SetOnlineChannelUnit, "1", "1133");
                NextReading(service);
            }
        }

        [Fact]
        public void RemoteTare_InBar_IsTakenOffTheReading()
        {
            var service = CH1();
            try
            {
                // After this tare the reading is expected to fall to 0–100. An unknown unit code
                // such as 99999 is refused.
                Assert.True(Remote(NngMgr.SetOnlineChannelTare, "1", "1", "2", "1137").IsOK);
                Assert.InRange(NextReading(service), 0, 100);
                Assert.False(Remote(NngMgr.SetOnlineChannelTare, "1", "1", "2", "99999").IsOK);
            }
            finally
            {
                // Zeros in the tare fields switch the tare off again.
                Remote(NngMgr.SetOnlineChannelTare, "1", "0", "0", "1133");
                NextReading(service);
            }
        }

        [Fact]
        public void RemoteOnlineChannels_ListBothModulesAndTheirValues()
        {
            CH1();
            Assert.Equal(new[] { "1", "2" }, Remote(NngMgr.GetOnlineChannel).ResponseData);
            var values = Remote(NngMgr.GetOnlineChannelPV).ResponseData;
            // The PV response is laid out as channel, value, unit code; the value is parsed with
            // the invariant culture.
            Assert.Equal(new[] { "1", "1133" }, new[] { values[0], values[2] });
            Assert.InRange(double.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture), 200, 300);
            // CH1 reports G and CH2 reports A, matching its gauge and absolute modules.
            Assert.Equal(new[] { "1", "G", "2", "A" }, Remote(NngMgr.GetOnlineChannelType).ResponseData);
        }

        [Fact]
        public void RemoteResolution_OnlyWithinTheRangeOptions()
        {
            CH1();
            try
            {
                // Resolution 6 is accepted and 9 is refused; 5 is restored afterwards.
                Assert.True(Remote(NngMgr.SetOnlineChannelResolution, "1", "6").IsOK);
                Assert.Equal(new[] { "1", "6" }, Remote(NngMgr.GetOnlineChannelResolution).ResponseData.Take(2));
                Assert.False(Remote(NngMgr.SetOnlineChannelResolution, "1", "9").IsOK);
            }
            finally
            {
                Remote(NngMgr.SetOnlineChannelResolution, "1", "5");
            }
        }

        [Fact]
        public void RemoteFilterAndStability_AreReadBackAsSet()
        {
            var service = CH1();
            try
            {
                Assert.True(Remote(NngMgr.SetOnlineChannelFilter, "1", "1", "0", "0.5", "2").IsOK);
                Assert.Equal(new[] { "1", "1", "0", "0.5", "2" }, Remote(NngMgr.GetOnlineChannelFilter).ResponseData.Take(5));
                Assert.True(Remote(NngMgr.SetOnlineChannelStability, "1", "1", "0", "0.01", "0.5", "3").IsOK);
                Assert.Equal(new[] { "1", "1", "0", "0.01", "0.5", "3" }, Remote(NngMgr.GetOnlineChannelStability).ResponseData.Take(6));
                // The filter factor 0.5 must reach the module's filter config, not only the
                // handler's read-back.
                Assert.Equal(0.5, service.PModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig().FirstOrderFilterFactor);
            }
            finally
            {
                Remote(NngMgr.SetOnlineChannelFilter, "1", "0", "0", "0.3", "1");
                Remote(NngMgr.SetOnlineChannelStability, "1", "0", "0", "0.01", "0", "10");
            }
        }

        [Fact]
        public void RemoteHeightCorrection_IsReadBackAsSet()
        {
            CH1();
            try
            {
                // Only the first four fields of the height correction are compared on read-back.
                Assert.True(Remote(NngMgr.SetOnlineChannelPressureHCorrection, "1", "1", "0", "10", "1.205", "9.80665", "20").IsOK);
                Assert.Equal(new[] { "1", "1", "0", "10" }, Remote(NngMgr.GetOnlineChannelPressureHCorrection).ResponseData.Take(4));
            }
            finally
            {
                Remote(NngMgr.SetOnlineChannelPressureHCorrection, "1", "0", "0", "0", "1.205", "9.80665", "20");
            }
        }

        [Fact]
        public void RemoteInfoAndSupplement_DescribeTheModule()
        {
            CH1();
            // The info response holds channel, serial, version, module id ("PM@" plus serial), a
            // flag, range ends, unit code and accuracy text.
            Assert.Equal(new[] { "1", "SIM001G", "1.0.0.0", "PM@SIM001G", "1", "-100", "700", "1133", "0.02%FS" }, Remote(NngMgr.GetOnlineChannelInfo).ResponseData.Take(9));
            try
            {
                Assert.True(Remote(NngMgr.SetOnlineChannelSupplementConfig, "1", "2", "Average", "0").IsOK);
                // The read-back layout differs from the set parameters: setting 1, 2, Average, 0
                // reads back as 1, 2, 0, 2.
                Assert.Equal(new[] { "1", "2", "0", "2" }, Remote(NngMgr.GetOnlineChannelSupplementConfig).ResponseData.Take(4));
            }
            finally
            {
                Remote(NngMgr.SetOnlineChannelSupplementConfig, "1", "0");
            }
        }

        [Fact]
        public void RemoteForward_GoesToTheModuleOfThatChannel()
        {
            CH1();
            // A command forwarded to channel 1 answers with two entries. Channel 7 has no module,
            // so the forward is refused.
            Assert.Equal(new[] { "RDD", "RDD" }, Remote(NngMgr.ForwardCommand, "RDD", "1").ResponseData);
            Assert.False(Remote(NngMgr.ForwardCommand, "RDD", "7").IsOK);
        }
    }
}
