using System;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.OS;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Requests of the main UI (ZALVOTRA.UI) that have no handler of their own elsewhere.
        /// </summary>
        public static void InitUINngMsg()
        {
            RepCommands.Commands.Add(MethodName.AllModuleTurnOn, AllModuleTurnOn);
            RepCommands.Commands.Add(MethodName.OverrangeWarningSwitch, OverrangeWarningSwitch);
        }

        /// <summary>
        /// 打开所有模块：the physical modules are on while connected, so only the virtual module's
        /// saved Enabled flag is switched on; its other settings are written back unchanged.
        /// </summary>
        private static void AllModuleTurnOn(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var config = UserConfigManager.GetVirtualModuleConfig();
                if (!config.Enabled)
                {
                    UserConfigManager.SetVirtualModuleConfig(true, config.CalculateType, config.InvolvedAverageChannels, config.InvolvedDiffChannels, config.VirtualUrv_kPa, config.VirtualLrv_kPa);
                }
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// 超量程报警开关：off silences the alarm that sounds now; the saved tone setting
        /// (EnableOverRangeAlarmTone, set by SetEnableOverRangeAlarmTone) stays in force.
        /// </summary>
        private static void OverrangeWarningSwitch(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngBoolModel>();
                if (!paras.boolValue)
                {
                    SoundManager.StopOverRangeAlarm();
                }
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }
    }
}
