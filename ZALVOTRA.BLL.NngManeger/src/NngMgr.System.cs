/*
 * Handles request/reply messages for system-level settings: choosing the atmospheric (ATM)
 * pressure source, describing that choice, listing over-pressure records, editing custom pressure
 * units, a display flag and a height-correction calculation. Each handler reads its model from the
 * incoming message, works against ModuleManager and UserConfigManager, and sends its reply through
 * NngService.Entity.RepSend, usually from a finally block so that early returns and caught
 * exceptions still answer. In Module mode one TelveriaPressureModule publishes its readings on
 * Topic.ATMValueUpdateMsg, and pressure modules read them back through their own Sub dialled to
 * ConfigDefine.ModuleSubInprocURI. PMOnlineSetATM and PMOfflineSetATM rebuild or tear down that
 * wiring for a single module from the persisted ATMSettingMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.Moduel;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.PressureModule.Commands;
using Obdalio.Business.PressureModule.Commands.TelveriaPressureModuleCommands;
using Obdalio.Core;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.ProcessFunctions;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;
using ZALVOTRA.Common;
using static ZALVOTRA.ConfigCenter.Config.PersonalizationConfig;
namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Applies the requested ATM mode (Module, Fixed or Standard) to the live modules, then
        /// persists it. The reply is sent in finally, so the early returns in the Module branch
        /// still answer with IsOK false.
        /// </summary>
        private static void SetATMSetting(NngCommMsg msg)
        {
            NngReplyMsg repMsg = new NngReplyMsg();
            try
            {
                // The config is read once and written back only at the end of the branch that ran.
                // An early return therefore leaves the stored ATM settings as they were.
                var cfg = UserConfigManager.GetServiceConfig();
                var para = msg.GetNngModel<NngATMSetting>();
                switch (para.SettingType)
                {
                    case NngATMSettingType.Module:
                        var modules = ModuleManager.Instance.GetServices();
                        // Only an TelveriaPressureModule with the requested id qualifies. Any other
                        // module type with that id counts as not found.
                        var module = modules.FirstOrDefault(o => o.Module.Id == para.Id && o.Module is TelveriaPressureModule);
                        if (module == null) { repMsg.IsOK = false; repMsg.Msg = "not find Module"; return; }
                        var pm = (TelveriaPressureModule)module.Module;
                        // A source module must be measuring Ambient pressure. If it is not, it is
                        // switched to Ambient with its current unit and digits. A failed switch
                        // replies "Set Error" before any publishing or subscribing changes.
                        if (pm.Channel.SelectedPressureFunctionalItem.PType != PressureType.Ambient)
                        {
                            if (!pm.Channel.SelectedPressureFunctionalItem.SetParameters(PressureType.Ambient, pm.Channel.SelectedPressureFunctionalItem.PRange.PUnit, pm.Channel.SelectedPressureFunctionalItem.PRange.Digits)) { repMsg.IsOK = false; repMsg.Msg = "Set Error"; return; }
                        }
                        // The existing publisher is stopped before the new one starts. The
                        // callback wraps each kPa reading from pm in NngATMData and sends it on
                        // the ATM topic.
                        TelveriaPressureModule.StopATMPublish();
                        TelveriaPressureModule.StartATMPublish(o =>
                        {
                            NngService.Entity.ModulePubSend(Topic.ATMValueUpdateMsg, new NngATMData { ATM_kPa = o });
                        }, pm);
                        // Marks the chosen module as the system ATM. The loop below clears the
                        // flag on every other Telveria module.
                        pm.SetAsSystemATM(true);
                        // Every Telveria module's subscription is replaced, including the source's
                        // own. Each module gets a fresh Sub that the closure captures. Its
                        // callback blocks in SubRecv until the next ATM message and returns
                        // ATM_kPa.
                        foreach (var mi in modules)
                        {
                            if (mi.Module is TelveriaPressureModule e)
                            {
                                if (e.Id != para.Id)
                                {
                                    e.SetAsSystemATM(false);
                                }
                                e.StopATMSubscribe();
                                Sub sub = new Sub();
                                sub.Subscribe(Topic.ATMValueUpdateMsg.ToString());
                                sub.SubDial(ConfigDefine.ModuleSubInprocURI);
                                e.StartATMSubscribe(() =>
                                {
                                    NngPubSubCommMsg subMsg = null;
                                    sub.SubRecv(ref subMsg);
                                    var atm = subMsg.GetNngModel<NngATMData>();
                                    return atm.ATM_kPa;
                                });
                            }
                        }
                        // The virtual pressure module is only subscribed to the published ATM
                        // value when the virtual module config is enabled.
                        var virtConfig = UserConfigManager.GetVirtualModuleConfig();
                        if (virtConfig.Enabled)
                        {
                            var virtModule = ModuleManager.Instance.VirtualPressureModule;
                            virtModule.StopATMSubscribe();
                            Sub sub = new Sub();
                            sub.Subscribe(Topic.ATMValueUpdateMsg.ToString());
                            sub.SubDial(ConfigDefine.ModuleSubInprocURI);
                            virtModule.StartATMSubscribe(() =>
                            {
                                NngPubSubCommMsg subMsg = null;
                                sub.SubRecv(ref subMsg);
                                var atm = subMsg.GetNngModel<NngATMData>();
                                return atm.ATM_kPa;
                            });
                        }

                        // Stores the source's identity and its latest filtered reading.
                        // PMOnlineSetATM uses ATMModulePressure_KPa as the fallback value when no
                        // module is flagged as system ATM.
                        cfg.ATMModuleId = para.Id;
                        cfg.ATMModuleCh = pm.Name;
                        cfg.ATMModuleRangeText = pm.Channel.SelectedPressureFunctionalItem.InnerRange.RangeText;
                        cfg.ATMModulePressureUnit = pm.Channel.PUnit;
                        cfg.ATMModuleSN = pm.SN;
                        // If the "Filtered" entry is missing or is not a TPressureVar, the
                        // previously stored ATMModulePressure_KPa is kept.
                        var tpVar = pm.Channel.SelectedPressureFunctionalItem.VarMgr["Filtered"] as TPressureVar;
                        if (tpVar != null) { cfg.ATMModulePressure_KPa = tpVar.Value_kPa; }
                        cfg.ATMSettingMode = ATMSettingType.Module;

                        UserConfigManager.SetServiceConfig(cfg);
                        break;
                    // Fixed mode stops publishing and unsubscribes every Telveria module. It
                    // clears any system-ATM flag and pushes the requested kPa value to each module
                    // once. For example, FixedValue 101.3 gives every module 101.3 kPa.
                    case NngATMSettingType.Fixed:
                        TelveriaPressureModule.StopATMPublish();
                        foreach (var mi in ModuleManager.Instance.GetServices())
                        {
                            if (mi.Module is TelveriaPressureModule e)
                            {
                                e.StopATMSubscribe();
                                if (e.AsSystemATM)
                                {
                                    e.SetAsSystemATM(false);
                                }
                                e.UpdateATMValueOnce(para.FixedValue, PressureUnit.kPa);
                            }
                        }

                        cfg.ATMFixedValue_kPa = para.FixedValue;
                        cfg.ATMSettingMode = ATMSettingType.Fixed;

                        UserConfigManager.SetServiceConfig(cfg);
                        break;
                    // Standard mode works like Fixed but always uses 100 kPa. It also calls
                    // SetPType with the name of each module's inner-range pressure type, which
                    // Fixed mode does not do.
                    case NngATMSettingType.Standard:
                        TelveriaPressureModule.StopATMPublish();
                        foreach (var mi in ModuleManager.Instance.GetServices())
                        {
                            if (mi.Module is TelveriaPressureModule e)
                            {
                                e.StopATMSubscribe();
                                if (e.AsSystemATM)
                                {
                                    e.SetAsSystemATM(false);
                                }
                                e.UpdateATMValueOnce(100, PressureUnit.kPa);
                                SetPType(e, e.Channel.SelectedPressureFunctionalItem.InnerRange.PType.ToString());
                            }
                        }
                        cfg.ATMSettingMode = ATMSettingType.Standard;

                        UserConfigManager.SetServiceConfig(cfg);
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception in the selected branch becomes a failed reply carrying the
                // exception message.
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// Applies the stored ATM mode to one module. In Fixed and Standard modes the module only
        /// receives a one-time value. In Module mode what happens depends on whether pm is the
        /// configured source and whether some module already acts as system ATM.
        /// </summary>
        public static void PMOnlineSetATM(TelveriaPressureModule pm)
        {
            var cfg = UserConfigManager.GetServiceConfig();
            switch (cfg.ATMSettingMode)
            {
                case ATMSettingType.Module:
                    var modules = ModuleManager.Instance.GetServices();
                    // pm becomes the publisher only if its id matches the stored ATMModuleId and
                    // IsAvailableAsATM is exactly true. Both conditions are needed.
                    if (cfg.ATMModuleId == pm.Id && pm.IsAvailableAsATM == true)
                    {
                        TelveriaPressureModule.StopATMPublish();
                        TelveriaPressureModule.StartATMPublish(o =>
                        {
                            NngService.Entity.ModulePubSend(Topic.ATMValueUpdateMsg, new NngATMData { ATM_kPa = o });
                        }, pm);
                        pm.SetAsSystemATM(true);

                        // This loop only rebuilds the subscriptions of the Telveria modules. It
                        // does not change other modules' AsSystemATM flags and does not touch the
                        // virtual module.
                        foreach (var mi in modules)
                        {
                            if (mi.Module is TelveriaPressureModule e)
                            {
                                e.StopATMSubscribe();
                                Sub sub = new Sub();
                                sub.Subscribe(Topic.ATMValueUpdateMsg.ToString());
                                sub.SubDial(ConfigDefine.ModuleSubInprocURI);
                                e.StartATMSubscribe(() =>
                                {
                                    NngPubSubCommMsg subMsg = null;
                                    sub.SubRecv(ref subMsg);
                                    var atm = subMsg.GetNngModel<NngATMData>();
                                    return atm.ATM_kPa;
                                });
                            }
                        }
                    }
                    else
                    {
                        // When another module is flagged as system ATM, pm just subscribes to its
                        // published values. For example, if the configured source is offline and
                        // no module is flagged, the else branch gives pm the last stored reading
                        // instead.
                        if (modules.Exists(o => (o.Module as TelveriaPressureModule)?.AsSystemATM == true))
                        {
                            Sub sub = new Sub();
                            sub.Subscribe(Topic.ATMValueUpdateMsg.ToString());
                            sub.SubDial(ConfigDefine.ModuleSubInprocURI);
                            pm.StartATMSubscribe(() =>
                            {
                                NngPubSubCommMsg subMsg = null;
                                sub.SubRecv(ref subMsg);
                                var atm = subMsg.GetNngModel<NngATMData>();
                                return atm.ATM_kPa;
                            });
                        }
                        else
                        {
                            pm.UpdateATMValueOnce(cfg.ATMModulePressure_KPa, PressureUnit.kPa);
                        }
                    }
                    break;
                case ATMSettingType.Fixed:
                    // Fixed and Standard modes hand the module a single value: the stored fixed
                    // kPa value, or 100 kPa.
                    pm.UpdateATMValueOnce(cfg.ATMFixedValue_kPa, PressureUnit.kPa);
                    break;
                case ATMSettingType.Standard:
                    pm.UpdateATMValueOnce(100, PressureUnit.kPa);
                    break;
            }
        }

        /// <summary>
        /// Only acts in Module mode. If pm is the configured source and is flagged as system ATM,
        /// publishing stops and pm's current details and last filtered reading are saved. Then
        /// every Telveria module is unsubscribed and has SetPType called with its inner-range type.
        /// For any other module, only pm's own subscription is stopped.
        /// </summary>
        public static void PMOfflineSetATM(TelveriaPressureModule pm)
        {
            var cfg = UserConfigManager.GetServiceConfig();
            if (cfg.ATMSettingMode == ATMSettingType.Module)
            {
                if (cfg.ATMModuleId == pm.Id && pm.AsSystemATM == true)
                {
                    var modules = ModuleManager.Instance.GetServices();
                    TelveriaPressureModule.StopATMPublish();
                    // The condition already requires ATMModuleId to equal pm.Id, so this
                    // assignment leaves the id unchanged. The lines after it refresh the
                    // descriptive fields.
                    cfg.ATMModuleId = pm.Id;
                    cfg.ATMModuleCh = pm.Name;
                    cfg.ATMModuleRangeText = pm.Channel.SelectedPressureFunctionalItem.InnerRange.RangeText;
                    cfg.ATMModulePressureUnit = pm.Channel.PUnit;
                    cfg.ATMModuleSN = pm.SN;
                    // The saved filtered kPa value is the one PMOnlineSetATM later hands to
                    // modules when no flagged source is present.
                    var tpVar = pm.Channel.SelectedPressureFunctionalItem.VarMgr["Filtered"] as TPressureVar;
                    if (tpVar != null) { cfg.ATMModulePressure_KPa = tpVar.Value_kPa; }
                    UserConfigManager.SetServiceConfig(cfg);
                    foreach (var mi in modules)
                    {
                        if (mi.Module is TelveriaPressureModule e)
                        {
                            e.StopATMSubscribe();
                            SetPType(e, e.Channel.SelectedPressureFunctionalItem.InnerRange.PType.ToString());
                        }
                    }
                }
                else
                {
                    pm.StopATMSubscribe();
                }
            }
        }

        /// <summary>
        /// Builds a short text describing the current ATM source for the advanced-config view.
        /// </summary>
        private static void GetAdvancedConfig(NngCommMsg msg)
        {
            NngAdvancedConfig repMsg = new NngAdvancedConfig();
            try
            {
                var cfg = UserConfigManager.GetServiceConfig();
                switch (cfg.ATMSettingMode)
                {
                    // In Module mode the text is the module name plus its channel range, such as
                    // "name range". This happens only when the stored id resolves to a Telveria
                    // module that is still flagged as system ATM. Otherwise the text is empty.
                    case ATMSettingType.Module:
                        TelveriaPressureModule? pm;
                        var modules = ModuleManager.Instance.GetServices();
                        var m = modules.FirstOrDefault(o => o.Module.Id == cfg.ATMModuleId);
                        // pm is assigned inside the condition. The && chain evaluates left to
                        // right, so AsSystemATM is only read after both the lookup and the cast
                        // succeeded.
                        if (m != null && (pm = m.Module as TelveriaPressureModule) != null && pm.AsSystemATM)
                        {
                            repMsg.ATMConfig = pm.Name + " " + pm.Channel.Range.ToString();
                        }
                        else
                        {
                            repMsg.ATMConfig = string.Empty;
                        }
                        break;
                    case ATMSettingType.Fixed:
                        // Fixed mode reports the stored value, for example 101.3 becomes "101.3
                        // KPa". Standard mode reports an empty string.
                        repMsg.ATMConfig = $"{cfg.ATMFixedValue_kPa} KPa";
                        break;
                    case ATMSettingType.Standard:
                        repMsg.ATMConfig = string.Empty;
                        break;
                }
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// Lists only Telveria modules whose Feature reports over-pressure recording support. If
        /// none qualify, the reply carries an empty list and IsOK is left unchanged.
        /// </summary>
        private static void GetOverPressureModuleList(NngCommMsg msg)
        {
            NngOverPressureModuleList repMsg = new NngOverPressureModuleList();
            try
            {
                var modules = ModuleManager.Instance.GetServices();
                foreach (var mi in modules)
                {
                    if (mi.Module is TelveriaPressureModule e && e.Feature.IsOverPressureRecordSupport)
                    {
                        repMsg.Modules.Add(new NngOverPressureModule
                        {
                            Id = e.Id,
                            ChannelId = e.Name,
                            RangeText = e.Channel.SelectedPressureFunctionalItem.InnerRange.RangeText
                        });
                    }
                }
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        private static void GetOverPressureRecords(NngCommMsg msg)
        {
            NngOverPressureRecordList repMsg = new NngOverPressureRecordList();
            try
            {
                var paraMsg = msg.GetNngModel<NngSetUpParameters>();
                // The module id comes from the "Id" entry of the request's Parameters. A lookup
                // failure is caught below and returned as the exception message.
                var id = paraMsg.Parameters["Id"];
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => o.Module.Id == id);
                // Returning inside try still runs finally, so the "Not Find Module" reply is sent.
                if (module == null) { repMsg.IsOK = false; repMsg.Msg = "Not Find Module"; return; }

                var pconfig = UserConfigManager.GetPersonalizationConfig();
                var pm = module.Module as TelveriaPressureModule;
                // A module that is not a Telveria module, or that lacks over-pressure recording
                // support, gets the same "Over Pressure Record Error" reply.
                if (pm != null && pm.Feature.IsOverPressureRecordSupport)
                {
                    pm.PMCommands.GetOverPressureRecords(out List<PMOverPressureRecordItem> overPressureRecordItems);
                    foreach (var item in overPressureRecordItems)
                    {
                        // Records with a timestamp are formatted using the personalization date
                        // and time formats. Records without one get "---" as the date and an empty
                        // time.
                        repMsg.Records.Add(new NngOverPressureRecord
                        {
                            Value_kPa = item.Value_kPa,
                            Date = item.IsDateTimeHave ? item.DateTime.ToString(pconfig.DateFormat) : "---",
                            Time = item.IsDateTimeHave ? item.DateTime.ToString(pconfig.TimeFormat) : "",
                        });
                    }
                }
                else
                {
                    repMsg.IsOK = false; repMsg.Msg = "Over Pressure Record Error";
                    return;
                }
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// Returns every configured custom unit. IsUsed is true when any Telveria module's channel
        /// range unit has the same id. Non-Telveria modules yield null in the comparison and never
        /// count.
        /// </summary>
        public static void GetCustomPressurUnitList(NngCommMsg msg)
        {
            NngCustomPressureUnitList repMsg = new NngCustomPressureUnitList();
            try
            {
                var modules = ModuleManager.Instance.GetServices();
                var cfg = UserConfigManager.GetCustomPressureUnitConfig();
                foreach (var item in cfg.CustomUnits)
                {
                    repMsg.List.Add(new NngCustomPressureUnit
                    {
                        Id = item.Id,
                        Name = item.Name,
                        RefId = item.RefUnit.Id,
                        RefName = item.RefUnit.Name,
                        Factor = item.Factor,
                        IsUsed = modules.Exists(o => (o.Module as TelveriaPressureModule)?.Channel.Range.Unit.Id == item.Id),
                        RefFactor = item.RefFactor
                    });
                }
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// Replaces an existing custom unit that has the same id; unknown ids are rejected with
        /// "Unit Id Error". The name must not match any other registered unit in
        /// PressureUnit.Collection.
        /// </summary>
        public static void SetCustomPressurUnit(NngCommMsg msg)
        {
            NngReplyMsg repMsg = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngCustomPressureUnit>();
                var cfg = UserConfigManager.GetCustomPressureUnitConfig();
                var idx = cfg.CustomUnits.FindIndex(o => o.Id == para.Id);
                if (idx < 0) { repMsg.IsOK = false; repMsg.Msg = "Unit Id Error"; return; }
                // Matching the same id is excluded, so a unit may keep its own name when only its
                // factors change.
                if (PressureUnit.Collection.FirstOrDefault(o => o.Id != para.Id && o.Name == para.Name) != null) { repMsg.IsOK = false; repMsg.Msg = "Unit Name Same"; return; }
                // The new entry is built from the request, with the id narrowed to short and the
                // reference unit looked up by RefId.
                cfg.CustomUnits[idx] = new CustomPressureUnit((short)para.Id, para.Name, (PressureUnit)Units.GetUnitById(para.RefId), para.Factor, para.RefFactor);
                // The runtime registry is refreshed before the config is saved, so the edited unit
                // can be used right away.
                RegisterCustomPressureUnits(cfg);
                UserConfigManager.SetCustomPressureUnitConfig(cfg);
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// The whole custom set is removed and registered again, so the unit registry holds exactly
        /// the units in the config (at start and after each edit).
        /// </summary>
        private static void RegisterCustomPressureUnits(CustomPressureUnitConfig cfg)
        {
            PressureUnit.RemoveCustomUnits();
            List<PressureUnit> customPressureUnits = new List<PressureUnit>();
            foreach (CustomPressureUnit item in cfg.CustomUnits)
            {
                // Each registered unit converts through its reference unit by Factor / RefFactor.
                // For example, Factor 10 and RefFactor 2 give a factor of 5.
                customPressureUnits.Add(new PressureUnit(item.Id, item.Name, (PressureUnit)item.RefUnit, item.Factor / item.RefFactor)
                {
                    IsCustomized = true,
                });
            }
            PressureUnit.RegisterCustomUnits(customPressureUnits.ToArray());
        }

        /// <summary>
        /// Returns the stored IsPressureTypeDisplayFullName flag. There is no try block, so the
        /// reply is sent directly after reading the config.
        /// </summary>
        public static void GetIsPressureTypeDisplayFullName(NngCommMsg msg)
        {
            NngBoolModel repMsg = new NngBoolModel();
            repMsg.boolValue = UserConfigManager.GetServiceConfig().IsPressureTypeDisplayFullName;
            NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
        }

        /// <summary>
        /// Stores the requested flag. IsOK is set to true explicitly after a successful save.
        /// </summary>
        public static void SetIsPressureTypeDisplayFullName(NngCommMsg msg)
        {
            NngBoolModel para = msg.GetNngModel<NngBoolModel>();
            NngReplyMsg repMsg = new NngReplyMsg();
            try
            {
                var cfg = UserConfigManager.GetServiceConfig();
                cfg.IsPressureTypeDisplayFullName = para.boolValue;
                UserConfigManager.SetServiceConfig(cfg);
                repMsg.IsOK = true;
            }
            catch (Exception e)
            {
                repMsg.IsOK = false;
                repMsg.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }

        /// <summary>
        /// Converts the inputs to metric and the pressure to kPa, then replies with the input
        /// pressure minus the value from CalculateHeightCorrection, to three decimals. For example,
        /// 100 kPa in and 99.5 back gives "0.500 kPa".
        /// </summary>
        public static void GetHeightCorrectionValue(NngCommMsg msg)
        {
            var repMsg = new NngStringModel();
            var para = msg.GetNngModel<NngHeightCorrection>();
            // If any step throws, the exception is discarded. The reply is then sent without
            // StringValue being set.
            var hc = 0d;
            try
            {
                var type = para.Ptype;
                // IsMetric false means density, gravity and height are read as Imperial values
                // before conversion.
                var unitsType = para.IsMetric ? UnitsType.Metric : UnitsType.Imperial;
                var density = UnitsConverter.ToDensity(para.Density, unitsType, UnitsType.Metric); //kg / m ^ 3
                var gravity = UnitsConverter.ToGravity(para.Gravity, unitsType, UnitsType.Metric); //m / s ^ 2
                var transducerHeight = UnitsConverter.ToHeight(para.Height, unitsType, UnitsType.Metric); //m
                var pUnit = Units.GetUnitById(para.PressureUnitID);
                var pressurekPa = Units.Convert(para.Pressure, pUnit, PressureUnit.kPa); //kPa
                hc = pressurekPa - HeightCorrection.CalculateHeightCorrection(false, type, pressurekPa, density, gravity, transducerHeight, para.Temperature, pressurekPa, true);        //单位kPa
                repMsg.StringValue = $"{hc.ToString("F3")} kPa";
            }
            catch (Exception ex)
            {
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), repMsg);
            }
        }
    }
}
