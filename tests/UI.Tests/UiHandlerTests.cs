/*
 * Drives two handlers that the backend answers for UI requests, checking their effect through
 * UserConfigManager and SoundManager rather than only their replies. Each test starts the shared
 * backend, sets up the config or alarm state, sends one request and asserts on the saved config
 * and the live sound state.
 */
using System.Collections.Generic;
using Backend.Tests;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.OS;

namespace UI.Tests
{
    /// <summary>
    /// The handlers written for the UI's own requests (ZALVOTRA.BLL.NngManeger's NngMgr.UI.cs).
    /// </summary>
    public class UiHandlerTests
    {
        [Fact]
        public void AllModuleTurnOn_EnablesTheVirtualModuleKeepingItsSettings()
        {
            BackendHost.Start();
            var involved = new List<ChannelName> { ChannelName.CH1, ChannelName.CH2 };
            // Stores the virtual module as disabled with a Difference calculation over CH1 and
            // CH2; the asserts below expect that calculation and the 200 and -100 range to stay
            // the same after turn-on.
            UserConfigManager.SetVirtualModuleConfig(false, VirtualCHCalculateType.Difference, involved, involved, 200, -100);

            var reply = BackendHost.Request(MethodName.AllModuleTurnOn, new object()).GetNngModel<NngReplyMsg>();

            Assert.True(reply.IsOK);
            var config = UserConfigManager.GetVirtualModuleConfig();
            // Only Enabled should change; the remaining asserts show that the turn-on leaves the
            // stored settings in place.
            Assert.True(config.Enabled);
            Assert.Equal(VirtualCHCalculateType.Difference, config.CalculateType);
            Assert.Equal(200, config.VirtualUrv_kPa);
            Assert.Equal(-100, config.VirtualLrv_kPa);
        }

        [Fact]
        public void OverrangeWarningSwitch_OffSilencesASoundingAlarm_TheSavedToneStays()
        {
            BackendHost.Start();
            // The live data sounds the alarm again while an online slot is over range: the virtual card's range takes in
            // whatever calculation an earlier test left it.
            Assert.True(ModuleSettingTests.SetVirtualRange(-800, 800));
            // Waits until a live-data message shows no online slot over range, so incoming data
            // cannot start the alarm again once it is silenced.
            Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => !o.Exists(d => d.IsOnline && d.IsOverRange)));
            Assert.True(BackendHost.Request(MethodName.SetEnableOverRangeAlarmTone, new NngSetToneToggle { Enable = true }).GetNngModel<NngReplyMsg>().IsOK);
            // Starts the alarm directly, so that the switch has a sounding alarm to stop.
            SoundManager.StartOverRangeAlarm();

            var reply = BackendHost.Request(MethodName.OverrangeWarningSwitch, new NngBoolModel(false)).GetNngModel<NngReplyMsg>();

            Assert.True(reply.IsOK);
            Assert.False(SoundManager.IsOverRangeAlarming);
            // Turning the switch off stops the current alarm, but both the runtime flag and the
            // saved tone setting stay enabled.
            Assert.True(SoundManager.OverRangeAlarmEnable);
            Assert.True(UserConfigManager.GetPersonalizationConfig().EnableOverRangeAlarmTone);
        }
    }
}
