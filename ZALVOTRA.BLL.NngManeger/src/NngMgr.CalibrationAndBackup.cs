/*
 * Handles request messages for pressure-module calibration, configuration backup and restore, and
 * system reset, as static handlers on NngMgr. Each handler decodes its request model from the
 * message, does the work, and fills a reply object. The calibration handlers pick the first
 * registered service whose module has the requested Id and is a TelveriaPressureModule, then call
 * that module's PMCommands, choosing the _MultiRange variant when the request sets IsMultiRange.
 * Every handler sends its reply from a finally block through NngService.Entity.RepSend under the
 * request's method name, so a reply goes out after success, after an early return and after an
 * exception. Exceptions never escape a handler; their message becomes the reply's Msg with IsOK
 * false.
 */
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.BusinessModel.ConfigBackup;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.Platform.Aaeon;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        #region 校准 2023/6/22
        /// <summary>
        /// Replies with the calibration date, the display unit text and the calibration points
        /// stored on the device. The date is filled only when GetCalDate succeeds. Points are read
        /// only when the module supports reading calibration data and GetNngCalState returns a
        /// state.
        /// </summary>
        private static void ReadCalPointList(NngCommMsg msg)
        {
            NngCalPointList replyMsg = new NngCalPointList();
            try
            {
                NngModuleCalibration para = msg.GetNngModel<NngModuleCalibration>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);

                // The return still runs the finally block, so the caller gets a reply with IsOK
                // false and this message.
                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var pressureModule = (TelveriaPressureModule)service.Module;
                // Enum.Parse matches the role by its name and throws for a name CalibrationRole
                // lacks; the catch block turns that into a failed reply.
                var calRole = Enum.Parse<CalibrationRole>(para.Role.ToString());
                // get date
                string calDate;
                if (pressureModule.PMCommands.GetCalDate(calRole, out calDate))
                {
                    replyMsg.CalDate = calDate;
                }
                // get text
                var serviceConfig = UserConfigManager.GetServiceConfig();
                replyMsg.UnitText = pressureModule.Channel.SelectedPressureFunctionalItem.VarMgr.Ref.PV.UnitText;
                // Replace drops every ".a" in the text, so a unit text of "kPa.a" is sent as
                // "kPa".
                if (serviceConfig.IsPressureTypeDisplayFullName)
                {
                    // 显示完整单位文本
                    replyMsg.UnitText = replyMsg.UnitText.Replace(".a", "");
                }
                // get value
                if (pressureModule.Feature.IsCalibrationDataReadSupport)
                {
                    NngCalibrationState state = GetNngCalState(msg);
                    if (state != null)
                    {
                        var count = state.CalPointCount;
                        // The device index is 1-based: with CalPointCount 3, points 1, 2 and 3 are
                        // requested. A point whose read returns false is skipped, so PointList can
                        // hold fewer than count entries.
                        for (int i = 0; i < count; i++)
                        {
                            bool b;
                            float curCalPoint;
                            float curRefPoint;
                            if (para.IsMultiRange)
                            {
                                b = pressureModule.PMCommands.ReadCalData_MultiRange(para.Role, count, i + 1, out curCalPoint, out curRefPoint);
                            }
                            else
                            {
                                b = pressureModule.PMCommands.ReadCalData(para.Role, count, i + 1, out curCalPoint, out curRefPoint);
                            }
                            if (b)
                            {
                                NngCalPoint cal = new NngCalPoint();
                                // The device returns values in kPa; both are converted to the
                                // channel's current unit and formatted with the functional item's
                                // range digits, the channel range digits and the item's maximum
                                // digits.
                                cal.RefValue = XConvert.ToString(Units.Convert(curCalPoint, PressureUnit.kPa, pressureModule.Channel.PUnit), pressureModule.Channel.SelectedPressureFunctionalItem.Range.Digits, pressureModule.Channel.Range.Digits, pressureModule.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax);
                                cal.CalValue = XConvert.ToString(Units.Convert(curRefPoint, PressureUnit.kPa, pressureModule.Channel.PUnit), pressureModule.Channel.SelectedPressureFunctionalItem.Range.Digits, pressureModule.Channel.Range.Digits, pressureModule.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax);
                                replyMsg.PointList.Add(cal);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Replies with the unit text, the inner range limits and the default calibration points
        /// for the channel. These come from PressureHelper, not from the device, so the reply needs
        /// no device read and lists every default point.
        /// </summary>
        private static void ReadModuleCalPointList(NngCommMsg msg)
        {
            NngModuleCalPointList replyMsg = new NngModuleCalPointList();
            try
            {
                NngModuleCalibration para = msg.GetNngModel<NngModuleCalibration>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);

                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var pressureModule = (TelveriaPressureModule)service.Module;
                var calRole = Enum.Parse<CalibrationRole>(para.Role.ToString());
                var serviceConfig = UserConfigManager.GetServiceConfig();
                replyMsg.UnitText = pressureModule.Channel.SelectedPressureFunctionalItem.VarMgr.Ref.PV.UnitText;
                if (serviceConfig.IsPressureTypeDisplayFullName)
                {
                    // 显示完整单位文本
                    replyMsg.UnitText = replyMsg.UnitText.Replace(".a", "");
                }
                // LRV and URV are copied as stored, without the kPa-to-channel-unit conversion
                // applied to the points below.
                replyMsg.Low = pressureModule.Channel.SelectedPressureFunctionalItem.InnerRange.LRV;
                replyMsg.High = pressureModule.Channel.SelectedPressureFunctionalItem.InnerRange.URV;
                // get value
                var points = PressureHelper.GetDefaultCalibrationPointsWithkPa(pressureModule.Channel);
                foreach (var item in points)
                {
                    replyMsg.PointList.Add(XConvert.ToString(Units.Convert(item, PressureUnit.kPa, pressureModule.Channel.PUnit), 
                        pressureModule.Channel.SelectedPressureFunctionalItem.Range.Digits, 
                        pressureModule.Channel.Range.Decimals, 
                        pressureModule.Channel.SelectedPressureFunctionalItem.Range.Option.DigitsMax));
                }
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Prepares the selected functional item and opens a calibration session for the requested
        /// role. When the item's pressure type differs from its inner range's type, the item is
        /// switched to the inner range's type and keeps its current unit and digits. Any open
        /// session for the role is then aborted, and a new one is started.
        /// </summary>
        private static void CalStart(NngCommMsg msg)
        {
            NngReplyMsg replyMsg = new NngReplyMsg();
            try
            {
                NngModuleCalibration paras = msg.GetNngModel<NngModuleCalibration>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == paras.Id && o.Module is TelveriaPressureModule);
                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var pressureModule = (TelveriaPressureModule)service.Module;
                var calRole = Enum.Parse<CalibrationRole>(paras.Role.ToString());
                if (pressureModule.Channel.SelectedPressureFunctionalItem.PType != pressureModule.Channel.SelectedPressureFunctionalItem.InnerRange.PType)
                {
                    pressureModule.Channel.SelectedPressureFunctionalItem.SetParameters(
                         pressureModule.Channel.SelectedPressureFunctionalItem.InnerRange.PType,
                         pressureModule.Channel.SelectedPressureFunctionalItem.PRange.PUnit,
                         pressureModule.Channel.SelectedPressureFunctionalItem.PRange.Digits);
                }

                // The abort clears any session already open for this role. Its result is
                // overwritten on the next statement, so the reply reports only whether the start
                // succeeded.
                replyMsg.IsOK = paras.IsMultiRange
                        ? pressureModule.PMCommands.CalAbort_MultiRange(calRole)
                        : pressureModule.PMCommands.CalAbort(calRole);
                replyMsg.IsOK = paras.IsMultiRange
                        ? pressureModule.PMCommands.CalStart_MultiRange(calRole)
                        : pressureModule.PMCommands.CalStart(calRole);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Writes one calibration point. The reference and calibrated values arrive in the
        /// channel's current unit and are converted to kPa before they reach the device. A value
        /// that cannot be converted to a float throws, and the reply then fails.
        /// </summary>
        private static void WriteCalPoint(NngCommMsg msg)
        {

            NngReplyMsg replyMsg = new NngReplyMsg();
            try
            {
                NngWritePoint para = msg.GetNngModel<NngWritePoint>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);

                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var calRole = Enum.Parse<CalibrationRole>(para.Role.ToString());
                var pressureModule = (TelveriaPressureModule)service.Module;
                var refData = Units.Convert(Convert.ToSingle(para.RefValue), pressureModule.Channel.PUnit, PressureUnit.kPa);
                var calData = Units.Convert(Convert.ToSingle(para.CalValue), pressureModule.Channel.PUnit, PressureUnit.kPa);
                // With direct write support, the reference and calibrated values are written
                // together. Without it, CalPointByStep gets only the reference value and the inner
                // range unit, so calData is not used on that path.
                if (pressureModule.Feature.IsCalibrationDataWriteDirectSupport)
                {
                    if (para.IsMultiRange)
                    {
                        // The result of setting the point count is not checked; only the write's
                        // result reaches the reply.
                        pressureModule.PMCommands.SetCalPointsCount_MultiRange(calRole, para.PointsCount);
                        replyMsg.IsOK = pressureModule.PMCommands.WriteCalData_MultiRange(calRole, para.PointsCount, para.PointIndex, refData, calData);
                    }
                    else
                    {
                        replyMsg.IsOK = pressureModule.PMCommands.WriteCalData(calRole, para.PointsCount, para.PointIndex, refData, calData);
                    }
                }
                else
                {
                    replyMsg.IsOK = pressureModule.PMCommands.CalPointByStep(calRole, para.PointsCount, para.PointIndex, refData, (PressureUnit)pressureModule.Channel.SelectedPressureFunctionalItem.InnerRange.Unit);
                }
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Aborts the calibration session for the requested role. calRole is not passed on, but
        /// parsing it still makes an unknown role fail before any command is sent.
        /// </summary>
        private static void CalAbort(NngCommMsg msg)
        {
            NngReplyMsg replyMsg = new NngReplyMsg();
            try
            {
                NngModuleCalibration para = msg.GetNngModel<NngModuleCalibration>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);

                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var calRole = Enum.Parse<CalibrationRole>(para.Role.ToString());
                var pressureModule = (TelveriaPressureModule)service.Module;
                replyMsg.IsOK = para.IsMultiRange
                        ? pressureModule.PMCommands.CalAbort_MultiRange(para.Role)
                        : pressureModule.PMCommands.CalAbort(para.Role);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Commits the calibration for the role with the date from the request, passing the
        /// module's software version along with it. On the multi-range path the method spelled
        /// CalSubmitWithDatet_MultiRange is called.
        /// </summary>
        private static void CalSubmitWithDate(NngCommMsg msg)
        {
            NngReplyMsg replyMsg = new NngReplyMsg();
            try
            {
                NngCalSubmitWithDate para = msg.GetNngModel<NngCalSubmitWithDate>();
                var serviceList = ModuleManager.Instance.GetServices();
                var service = serviceList.FirstOrDefault(
                         o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);
                if (service == null)
                {
                    replyMsg.IsOK = false;
                    replyMsg.Msg = "not find Module";
                    return;
                }
                var calRole = Enum.Parse<CalibrationRole>(para.Role.ToString());
                var pressureModule = (TelveriaPressureModule)service.Module;
                replyMsg.IsOK = para.IsMultiRange
                        ? pressureModule.PMCommands.CalSubmitWithDatet_MultiRange(pressureModule.SWVersion, calRole, para.Date)
                        : pressureModule.PMCommands.CalSubmitWithDate(pressureModule.SWVersion, calRole, para.Date);

            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        #endregion

        #region 备份/恢复 2023/6/22
        /// <summary>
        /// Backs up the configuration under the requested name. The request model itself becomes
        /// the reply, so Name and Role are echoed back with IsOK set. If decoding throws, the reply
        /// is the empty object created above. Role is reduced to a flag that is true only for
        /// FACTORY.
        /// </summary>
        private static void ConfigBackup(NngCommMsg msg)
        {
            NngConfigBackup replyMsg = new NngConfigBackup();

            try
            {
                replyMsg = msg.GetNngModel<NngConfigBackup>();
                replyMsg.IsOK = ConfigBackupHelper.Backup(replyMsg.Name, replyMsg.Role == PasswordRole.FACTORY, true, true);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Restores the configuration saved under the requested name. It uses the same
        /// echo-the-request reply and the same FACTORY flag as ConfigBackup.
        /// </summary>
        private static void ConfigRestore(NngCommMsg msg)
        {
            NngConfigBackup replyMsg = new NngConfigBackup();

            try
            {
                replyMsg = msg.GetNngModel<NngConfigBackup>();
                replyMsg.IsOK = ConfigBackupHelper.Restore(replyMsg.Name, replyMsg.Role == PasswordRole.FACTORY, true, true);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Restores from the most recent backup. The request's Name is ignored; only its Role is
        /// used.
        /// </summary>
        private static void ConfigRestoreFromLast(NngCommMsg msg)
        {
            NngConfigBackup replyMsg = new NngConfigBackup();

            try
            {
                replyMsg = msg.GetNngModel<NngConfigBackup>();
                replyMsg.IsOK = ConfigBackupHelper.RestoreFormLast(replyMsg.Role == PasswordRole.FACTORY, true, true);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }
        /// <summary>
        /// Unzips the named configuration archive. Unlike the other configuration handlers, it
        /// passes no role.
        /// </summary>
        private static void ConfigUnZip(NngCommMsg msg)
        {
            NngConfigBackup replyMsg = new NngConfigBackup();

            try
            {
                replyMsg = msg.GetNngModel<NngConfigBackup>();
                replyMsg.IsOK = ConfigBackupHelper.UnZip(replyMsg.Name);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
            }
        }

        #endregion

        #region 系统复位
        /// <summary>
        /// 2023/6/29 系统复位
        /// </summary>
        /// <param name="msg"></param>
        private static void SystemReset(NngCommMsg msg)
        {
            NngReplyMsg replyMsg = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngSystemReset>();
                // The flag is true for FACTORY and MNGR roles and false for any other role.
                bool reMgrAcc = para.Role == PasswordRole.FACTORY || para.Role == PasswordRole.MNGR;
                replyMsg.IsOK = ConfigBackupHelper.Reset(reMgrAcc, true);
            }
            catch (Exception ex)
            {
                replyMsg.IsOK = false;
                replyMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
                // This runs after the reply is sent, whether the reset succeeded, failed or threw.
                // Digital output 4 is pulled low for 200 ms, set high again, and after another 100
                // ms the application is restarted. Running it on a pool thread keeps the sleeps
                // and the restart from delaying the reply.
                Task.Run(() =>
                {
                    DIO.SetLevel(4, DIOLevel.LOW);
                    System.Threading.Thread.Sleep(200);
                    DIO.SetLevel(4, DIOLevel.HIGH);
                    System.Threading.Thread.Sleep(100);
                    ZALVOTRA.BLLCommon.BLLCommonMethod.RestartZALVOTRA();
                });
            }
        }
        #endregion

        /// <summary>
        /// Runs the reply-command, remote-command, screen-check and UI message initialisers in that
        /// order.
        /// </summary>
        public static void InitCommands()
        {
            InitRepCommands();

            InitRemoteCommands();

            InitScreenCheckNngMsg();

            InitUINngMsg();
        }
    }
}
