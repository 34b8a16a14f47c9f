/*
 * Handles incoming messages that calibrate humidity-temperature (HT) modules and pressure modules,
 * and sends each result back to the caller. Every handler follows the same path: it reads a typed
 * model from the message, finds the target among ModuleManager's services by module Id, casts it,
 * runs one device command, and sends the reply from a finally block via RepSend under the
 * message's method name. The static lists _ReferanceDatas and _RealDatas carry HT calibration
 * points between calls. HTModuleStart empties them, each successful HTModuleCalPoint appends one
 * pair, and HTModuleConfirmCal sends the collected pairs in one batch. GetCalState sends its
 * result, while GetNngCalState only builds and returns it.
 */
using System;
using System.Linq;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business.PressureModule;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Unit suffixes, a separator and a digit count for battery readings (charge in mAh,
        /// current in mA, temperature in ℃, voltage in V).
        /// </summary>
        const string BatteryElectricQuantityUnit = "mAh";
        const string BatteryElectricCurrentUnit = "mA";
        const string BatteryTemperatureUnit = "℃";
        const string BatteryVoltageUnit = "V";
        const int BatteryAmendmentDigit = 2;
        const string BatteryConnectSymol = "/";

        #region HTModule

        /// <summary>
        /// Starts an HT calibration session by emptying the stored point lists and restoring the
        /// module. The reply carries the result of HTMCommands.Restore.
        /// </summary>
        private static void HTModuleStart(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                // The lists are cleared before the module lookup, so the points from any earlier
                // session are dropped even when the Id does not match a module.
                _RealDatas.Clear();
                _ReferanceDatas.Clear();
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                // The lookup requires both a matching Id and an HTModule instance. A module of
                // another type with the same Id is skipped, and if several HT modules share the
                // Id, the first one wins.
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    // Returning inside try still runs the finally block, so the caller always gets
                    // a reply with IsOK false and this message.
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.Restore();
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Asks the HT module to reset its zero point. The reply carries the device command's
        /// result, and the stored point lists are not touched.
        /// </summary>
        private static void HTModuleResetZero(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.ResetZero();
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Writes one calibration point to the HT module. Only RefValue goes to the device, but
        /// RefValue and RealValue are both kept for HTModuleConfirmCal.
        /// </summary>
        private static void HTModuleCalPoint(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleWritePoint>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.CalPoint(para.RefValue);
                // Points are recorded only after CalPoint succeeds, so HTModuleConfirmCal sends
                // only accepted points.
                if (reply.IsOK)
                {
                    // The two Add calls keep the lists aligned index by index, so that reference
                    // and real values stay paired when they are turned into arrays.
                    _ReferanceDatas.Add(para.RefValue);
                    _RealDatas.Add(para.RealValue);
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Sends a full set of points from the message to the device in one call. The stored
        /// session lists are neither read nor changed, so this works without HTModuleStart.
        /// </summary>
        public static void HTModuleCalAllPoints(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleWritePointList>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.CalAllPoints(para.Stands, para.Measure);
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Reads the module's default calibration table and replies with the date, the unit text
        /// and one point per measured value.
        /// </summary>
        static void HTModuleReadDefaultCalData(NngCommMsg msg)
        {
            NngCalPointList reply = new NngCalPointList();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                // The out order here is (measure, standard, date), as in ReadCalData below. Both
                // methods map RefValue to the measured value and CalValue to the standard one.
                if (!htModule.HTMCommands.ReadDefaultCal(out var meansureDatas, out var stdDatas, out var calDate))
                {
                    reply.IsOK = false;
                    reply.Msg = "Read Error";
                    return;
                }
                // The date is set before the unit and point handling, so it is already in the
                // reply if a later step throws.
                reply.CalDate = calDate;
                // When the channel's signal is not humidity, the channel is switched to its
                // humidity functional item. The unit text read next then comes from that item, not
                // from the current one.
                if (htModule.Channel.Signal != Obdalio.Business.SignalCategory.Humidity)
                {
                    var tempIndex = htModule.Channel.FunctionalItems.ToList().FindIndex(o => o is Obdalio.Business.Humidity.HumidityFunctionalItem);
                    htModule.Channel.SetFunctionalItems(htModule.Channel.FunctionalItems, tempIndex);
                }
                // The unit text comes from the selected functional item's reference PV, so it
                // reflects whatever selection the step above left in place.
                reply.UnitText = htModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText;
                // The loop runs over the count of measured values and reads stdDatas at the same
                // index. A shorter stdDatas list throws, the catch below turns that into IsOK
                // false, and the reply is still sent.
                for (int i = 0; i < meansureDatas.Count; i++)
                {
                    reply.PointList.Add(new NngCalPoint()
                    {
                        RefValue = meansureDatas[i].ToString(),
                        CalValue = stdDatas[i].ToString()
                    });
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Reads the module's current calibration data and builds the same reply shape as
        /// HTModuleReadDefaultCalData, including the switch to the humidity item.
        /// </summary>
        static void HTModuleReadCalData(NngCommMsg msg)
        {
            NngCalPointList reply = new NngCalPointList();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                if (!htModule.HTMCommands.ReadCalData(out var meansureDatas, out var stdDatas, out var calDate))
                {
                    reply.IsOK = false;
                    reply.Msg = "Read Error";
                    return;
                }
                reply.CalDate = calDate;
                if (htModule.Channel.Signal != Obdalio.Business.SignalCategory.Humidity)
                {
                    var tempIndex = htModule.Channel.FunctionalItems.ToList().FindIndex(o => o is Obdalio.Business.Humidity.HumidityFunctionalItem);
                    htModule.Channel.SetFunctionalItems(htModule.Channel.FunctionalItems, tempIndex);
                }
                reply.UnitText = htModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText;
                // This loop runs over the count of standard values, while the default-data version
                // runs over the measured ones. Here meansureDatas must hold at least
                // stdDatas.Count entries.
                for (int i = 0; i < stdDatas.Count; i++)
                {
                    reply.PointList.Add(new NngCalPoint()
                    {
                        CalValue = stdDatas[i].ToString(),
                        RefValue = meansureDatas[i].ToString()
                    });
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Clears the module's calibration count through the device command. It is also chained
        /// after Restore in the general Restore handler.
        /// </summary>
        static void HTModuleClearCalCount(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.ClearCalCount();
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Stores a full list of standard points on the HT module.
        /// </summary>
        static void HTModuleSaveAllCalInfo(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleSaveAllCalInfo>();
                // A null StandPoints list is rejected before the module lookup, so no device call
                // is made. An empty list is not caught here and goes to the device as is.
                if (para.StandPoints == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not stand points";
                    return;
                }
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.SaveAllCalInfo(para.StandPoints);
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Ends the session by sending every stored point pair with CalAllPoints, which takes
        /// standards first and measured values second.
        /// </summary>
        static void HTModuleConfirmCal(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                // ToArray copies the lists at this moment. For example, after HTModuleStart and
                // two successful CalPoint calls with ref/real pairs 20/19.8 and 50/50.3, this
                // sends [20, 50] and [19.8, 50.3]. Without HTModuleStart, the points from earlier
                // sessions are included; with no points stored, two empty arrays are sent.
                reply.IsOK = htModule.HTMCommands.CalAllPoints(_ReferanceDatas.ToArray(), _RealDatas.ToArray());
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Deletes the HT module's stored calibration data. The in-memory session lists are left as
        /// they are.
        /// </summary>
        static void HTModuleDeleteCalData(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.DeleteCalData();
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Deletes one calibration point at the index given in the message. The index goes to the
        /// device unchanged, with no range check here.
        /// </summary>
        static void HTModuleDeleteCalPoint(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngHTModuleDeleteCalPoint>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is Obdalio.Business.THModule.HTModule);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var htModule = (Obdalio.Business.THModule.HTModule)module.Module;
                reply.IsOK = htModule.HTMCommands.DeleteCalPoint(para.Index);
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        #endregion


        /// <summary>
        /// Zeroes a pressure module. Unlike the HT handlers, the lookup matches on Id alone and the
        /// type is checked after it.
        /// </summary>
        private static void ResetZero(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                // Only the first module with this Id is checked, so if it is not a
                // TelveriaPressureModule the reply is "Module Category Error", even if a later
                // service with the same Id would qualify.
                var module = modules.FirstOrDefault(o => o.Module.Id == paras.Id);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var adMudule = module.Module as TelveriaPressureModule;
                if (adMudule != null)
                {
                    // Every pressure functional item gets an absolute delta of 0 kPa before the
                    // device reset. This happens whether or not the ResetZero call succeeds.
                    foreach (var adPressureFunctionalItem in adMudule.Channel.PressureFunctionalItems)
                    {
                        adPressureFunctionalItem.SetAbsDelta_kPa(0);
                    }
                    reply.IsOK = adMudule.PMCommands.ResetZero();
                }
                else
                {
                    reply.IsOK = false;
                    reply.Msg = "Module Category Error";
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// Restores calibration on whichever module type owns the Id. Pressure modules restore for
        /// a given role, while HT modules restore and then clear their calibration count.
        /// </summary>
        private static void Restore(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == paras.Id);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return;
                }
                var adMudule = module.Module as TelveriaPressureModule;
                if (adMudule != null)
                {
                    // The role is converted by enum name, so the message's role name must exist in
                    // CalibrationRole. If it does not, Enum.Parse throws and the catch reports the
                    // error text.
                    var role = Enum.Parse<Obdalio.Core.CalibrationRole>(paras.Role.ToString());
                    reply.IsOK = adMudule.PMCommands.Restore(role);
                }
                else
                {
                    var htModule = module.Module as Obdalio.Business.THModule.HTModule;
                    if (htModule != null)
                    {
                        // && short-circuits, so ClearCalCount runs only after Restore succeeds,
                        // and IsOK is true only when both succeed.
                        reply.IsOK = htModule.HTMCommands.Restore() && htModule.HTMCommands.ClearCalCount();
                    }
                    else
                    {
                        reply.IsOK = false;
                        reply.Msg = "Module Category Error";
                    }
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            finally { NngService.Entity.RepSend(msg.GetMethodName(), reply); }
        }

        /// <summary>
        /// No try block is needed here, because GetNngCalState catches its own exceptions and
        /// always returns a reply to send.
        /// </summary>
        private static void GetCalState(NngCommMsg msg)
        {
            var reply = GetNngCalState(msg);
            NngService.Entity.RepSend(msg.GetMethodName(), reply);
        }

        /// <summary>
        /// Builds the calibration state of a pressure module without sending it, so other code can
        /// reuse the result. Errors are reported in IsOK and Msg, not thrown.
        /// </summary>
        static NngCalibrationState GetNngCalState(NngCommMsg msg)
        {
            NngCalibrationState reply = new NngCalibrationState();
            try
            {
                var paras = msg.GetNngModel<NngModuleCalibration>();
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == paras.Id);
                if (module == null)
                {
                    reply.IsOK = false;
                    reply.Msg = "not find Module";
                    return reply;
                }
                var adMudule = module.Module as TelveriaPressureModule;
                if (adMudule != null)
                {
                    var manufacturer = false;
                    var user = false;
                    var count = 0;
                    // IsMultiRange selects the multi-range query. Both variants fill the same
                    // three out values.
                    if (paras.IsMultiRange)
                        reply.IsOK = adMudule.PMCommands.GetCalState_MultiRange(out manufacturer, out user, out count);
                    else
                        reply.IsOK = adMudule.PMCommands.GetCalState(out manufacturer, out user, out count);
                    // The out values are copied into the reply whether the query returned true or
                    // false, so callers should check IsOK before trusting them.
                    reply.Manufacturer = manufacturer;
                    reply.User = user;
                    reply.CalPointCount = count;
                }
                else
                {
                    reply.IsOK = false;
                    reply.Msg = "Module Category Error";
                }
            }
            catch (Exception ex)
            { reply.IsOK = false; reply.Msg = ex.Message; }
            return reply;
        }
    }
}
