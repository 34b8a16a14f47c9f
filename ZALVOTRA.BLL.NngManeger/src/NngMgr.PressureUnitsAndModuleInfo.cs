/*
 * Answers requests about modules and pressure units. Each handler decodes the payload of an
 * NngCommMsg and finds the target module among the services from
 * ModuleManager.Instance.GetServices(), or picks the virtual pressure module. It then reads or
 * writes user settings through UserConfigManager and fills a reply object. Replies are built
 * before the try block and sent in finally with RepSend under the request's method name, so an
 * early return or a caught exception still sends IsOK and Msg. The unit handlers share
 * ServiceConfig.PUnitConfig, the saved list of pressure unit ids, and most of them fall back to
 * PressureUnit.GetDefaultUnits(false) when that list is empty.
 */
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business;
using Obdalio.Business.THModule;
using Obdalio.Business.PressureModule;
using Obdalio.Core;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// 设置扩展信息
        /// </summary>
        /// <param name="msg"></param>
        public static void SetExtendInfo(NngCommMsg msg)
        {
            // Created before the try block so the finally block can send it on every path; the
            // early returns below only set IsOK and Msg on it.
            NngReplyMsg Reply = new NngReplyMsg();
            try
            {
                var para = msg.GetNngModel<NngSetUpParameters>();
                // Parameters is indexed directly, so a request without an "Id" key throws and the
                // catch reports the exception text as a failed reply.
                string moduleId = para.Parameters["Id"];
                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                // FirstOrDefault takes the first service whose module has this exact Id, or null
                // when none does.
                IModuleDirectConnectionService temp = mServices.FirstOrDefault(o => o.Module.Id == moduleId);
                // An id with no live service is still accepted when it equals the virtual pressure
                // module's Id, because that module is not in the services list.
                if (temp == null && moduleId.Equals(ModuleManager.Instance.VirtualPressureModule.Id) == false)
                {
                    Reply.IsOK = false;
                    Reply.Msg = "not find Module";
                    return;
                }

                List<string> ext = new List<string>();
                // Each ExtendInfoType member name is looked up as a parameter key. A member is
                // kept only when its key is present and its value parses as true; one that is
                // absent or "false" is skipped. A value bool.Parse cannot read throws and fails
                // the whole request.
                foreach (var item in Enum.GetValues(typeof(ExtendInfoType)))
                {
                    if (para.Parameters.ContainsKey(item.ToString()) && bool.Parse(para.Parameters[item.ToString()]))
                    {
                        ext.Add(item.ToString());
                    }
                }
                // The virtual module is chosen by id first; otherwise temp is non-null here,
                // because the check above returned for unknown ids that are not the virtual one.
                var module = moduleId.Equals(ModuleManager.Instance.VirtualPressureModule.Id) ? (IModule)ModuleManager.Instance.VirtualPressureModule : temp.Module;
                // False means the module's category is neither Pressure nor HTCorrection, so no
                // setting was written.
                if (SetExtendInfo(module, ext) == false)
                {
                    Reply.IsOK = false;
                    Reply.Msg = "Module Category Module";
                    return;
                }
            }
            catch (Exception ex)
            {
                Reply.IsOK = false;
                Reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), Reply);
            }
        }
        /// <summary>
        /// 保存扩展信息 优先SN配置 其次Name
        /// </summary>
        /// <param name="module"></param>
        /// <param name="listExtend"></param>
        /// <returns></returns>
        private static bool SetExtendInfo(IModule module, List<string> listExtend)
        {
            // Reads the module's stored config, replaces AuxiliaryInfo with the given list and
            // writes the config back. The list replaces rather than merges, so an empty list
            // clears earlier selections.
            if (module.ModuleCategory == ModuleCategory.Pressure)
            {
                // Category Pressure is taken to mean an AdditelPressureModule; any other type with
                // that category makes this cast throw, and the calling handler reports it.
                AdditelPressureModule tmodule = (AdditelPressureModule)module;
                // Inner modules are keyed by Name and others by SN, together with the inner range
                // text of the channel's selected function item.
                var pressureModuleConfig = UserConfigManager.GetPressureModuleConfig(tmodule.IsInnerModule ? tmodule.Name : tmodule.SN, tmodule.Channel.GetSelectFunctionItemInnerRangeText().Trim());
                pressureModuleConfig.AuxiliaryInfo = (listExtend);
                UserConfigManager.SetPressureModuleConfig(tmodule.IsInnerModule ? tmodule.Name : tmodule.SN, tmodule.Channel.GetSelectFunctionItemInnerRangeText(), tmodule.ModuleCategory.ToString(), pressureModuleConfig);
                return true;

            }
            else if (module.ModuleCategory == ModuleCategory.HTCorrection)
            {
                HTModule tmodule = (HTModule)module;
                // HT modules are keyed by SN only, and the read also passes the channel Signal.
                var htModuleConfig = UserConfigManager.GetHTModuleConfig(tmodule.SN, tmodule.Channel.GetSelectFunctionItemInnerRangeText(), tmodule.Channel.Signal);
                htModuleConfig.AuxiliaryInfo = (listExtend);
                UserConfigManager.SetHTModuleConfig(tmodule.SN, tmodule.Channel.GetSelectFunctionItemInnerRangeText(), tmodule.ModuleCategory.ToString(), htModuleConfig);
                return true;
            }
            // Modules of any other category are left untouched.
            return false;
        }
        /// <summary>
        /// 单位换算
        /// </summary>
        /// <param name="msg"></param>
        private static void PUnitsConverter(NngCommMsg msg)
        {
            // Only a fallback: on success it is replaced by the decoded request, so the reply
            // echoes the request with unit names and coefficients filled in.
            NngPUnitConverter toReply = new NngPUnitConverter();
            try
            {
                toReply = msg.GetNngModel<NngPUnitConverter>();
                // The reference unit is resolved once and reused for every conversion in the loop.
                var refUnit = Units.GetUnitById(toReply.RefUnit.UnitId);
                toReply.RefUnit.UnitName = refUnit.Name;
                for (int i = 0; i < toReply.Units.Count; i++)
                {
                    var unit = Units.GetUnitById(toReply.Units[i].UnitId);
                    // Each entry's coefficient is the reference coefficient converted from refUnit
                    // into that entry's unit, so one pressure value is expressed in every
                    // requested unit and entries are updated in place.
                    toReply.Units[i].Coefficient = Units.Convert(toReply.RefUnit.Coefficient, refUnit, unit);
                    toReply.Units[i].UnitName = unit.Name;
                }
            }
            catch (Exception ex)
            {
                // If decoding itself threw, toReply is still the empty instance above, so the
                // error is reported on it rather than on the request.
                toReply.IsOK = false;
                toReply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), toReply);
            }

        }
        /// <summary>
        /// 置零
        /// </summary>
        /// <param name="msg"></param>
        private static void SetZeroByModuleId(NngCommMsg msg)
        {
            NngReplyMsg Reply = new NngReplyMsg();

            try
            {
                var para = msg.GetNngModel<NngSetUpParameters>();
                string moduleId = para.Parameters["Id"];
                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                // Only live services are searched here; the virtual pressure module cannot be
                // zeroed through this handler.
                IModuleDirectConnectionService temp = mServices.FirstOrDefault(o => o.Module.Id == moduleId);
                if (temp == null)
                {
                    Reply.IsOK = false;
                    Reply.Msg = "not find Module";
                    return;
                }

                // Cast without a category check, so a module that is not an AdditelPressureModule
                // throws here and the catch reports it.
                AdditelPressureModule apm = (AdditelPressureModule)temp.Module;
                // Zeroing is tried once on channel index 0; on failure it waits 100 ms and tries
                // once more, and that second result alone sets IsOK.
                if (apm.Channel.Zero(0) == false)
                {
                    System.Threading.Thread.Sleep(100);
                    Reply.IsOK = (apm).Channel.Zero(0);
                }
                else
                {
                    Reply.IsOK = true;
                }
            }
            catch (Exception ex)
            {
                Reply.IsOK = false;
                Reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), Reply);
            }
        }
        /// <summary>
        /// 保存位号显示单位
        /// </summary>
        /// <param name="msg"></param>
        private static void SetPUnitConfig(NngCommMsg msg)
        {
            NngReplyMsg Reply = new NngReplyMsg();
            try
            {

                // Unit ids are stored as strings in request order, replacing the whole saved list;
                // an empty Units list stores an empty list, which the getters treat as no choice
                // made.
                var units = msg.GetNngModel<NngUnits>();
                List<string> unitIds = new List<string>();
                foreach (var item in units.Units)
                {
                    unitIds.Add(item.Id.ToString());
                }
                ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
                serviceConfig.PUnitConfig = (unitIds);
                UserConfigManager.SetServiceConfig(serviceConfig);

            }
            catch (Exception ex)
            {
                Reply.IsOK = false;
                Reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), Reply);
            }

        }
        /// <summary>
        /// 取得 位号显示单位
        /// </summary>
        /// <param name="msg"></param>
        private static void GetPUnitConfig(NngCommMsg msg)
        {
            NngUnits unitReply = new NngUnits();
            try
            {
                ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
                var allUnit = PressureUnit.Collection;
                // An empty saved list means nothing was chosen, so the default units are returned,
                // all marked enabled and configured.
                if (serviceConfig.PUnitConfig.Count < 1)
                {
                    var list = PressureUnit.GetDefaultUnits(false);
                    foreach (PressureUnit item in list)
                    {
                        unitReply.Units.Add(new NngUnit()
                        {
                            Id = item.Id,
                            Name = item.Name,
                            Enable = true,
                            IsConfig = true,
                            IsCustomized = item.IsCustomized
                        });
                    }
                }
                else
                {

                    // Saved ids are matched against PressureUnit.Collection by the string form of
                    // Id. Ids with no matching unit are skipped silently, the reply keeps the
                    // saved order, and a repeated id appears twice.
                    foreach (string id in serviceConfig.PUnitConfig)
                    {
                        PressureUnit? pu = allUnit.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pu != null)
                        {
                            unitReply.Units.Add(new NngUnit()
                            {
                                Id = pu.Id,
                                Name = pu.Name,
                                Enable = true,
                                IsConfig = true,
                                IsCustomized = pu.IsCustomized
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                unitReply.IsOK = false;
                unitReply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), unitReply);
            }

        }
        /// <summary>
        /// 取得位号单位
        /// </summary>
        /// <param name="msg"></param>
        private static void GetPUnitConfigByModuleId(NngCommMsg msg)
        {
            NngUnits unitReply = new NngUnits();
            try
            {
                var para = msg.GetNngModel<NngSetUpParameters>();
                string moduleId = para.Parameters["Id"];
                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                PressureModule module = null;
                // Any id containing "virtual" in any letter case selects the virtual pressure
                // module, while SetExtendInfo and GetModuleByModuleId compare with its Id exactly.
                if (moduleId.ToLower().Contains("virtual"))
                {
                    module = ModuleManager.Instance.VirtualPressureModule;
                }
                else
                {
                    IModuleDirectConnectionService temp = mServices.FirstOrDefault(o => o.Module.Id == moduleId);
                    if (temp == null)
                    {
                        unitReply.IsOK = false;
                        unitReply.Msg = "not find Module";
                        return;
                    }
                    // The pressure range used below exists only on a PressureModule; any other
                    // module gets a "Module Type Error" reply.
                    if (temp.Module is PressureModule pm)
                    {
                        module = pm;
                    }
                    else
                    {
                        unitReply.IsOK = false;
                        unitReply.Msg = "Module Type Error";
                        return;
                    }
                }


                var allUnit = PressureUnit.Collection;
                ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
                // Same choice of units as GetPUnitConfig, but each unit's Enable says whether the
                // selected functional item's pressure range accepts it, so units unsuitable for
                // this module come back disabled.
                if (serviceConfig.PUnitConfig.Count < 1)
                {
                    var list = PressureUnit.GetDefaultUnits(false);
                    foreach (var item in list)
                    {
                        unitReply.Units.Add(new NngUnit()
                        {
                            Id = item.Id,
                            Name = item.Name,
                            Enable = module.Channel.SelectedPressureFunctionalItem.PRange.IsQualifiedPressureUnit(item),
                            IsConfig = true,
                            IsCustomized = item.IsCustomized
                        });
                    }
                }
                else
                {
                    foreach (string id in serviceConfig.PUnitConfig)
                    {
                        PressureUnit? pu = allUnit.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pu != null)
                        {
                            unitReply.Units.Add(new NngUnit()
                            {
                                Id = pu.Id,
                                Name = pu.Name,
                                Enable = module.Channel.SelectedPressureFunctionalItem.PRange.IsQualifiedPressureUnit(pu),
                                IsConfig = true,
                                IsCustomized = pu.IsCustomized
                            });
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                unitReply.IsOK = false;
                unitReply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), unitReply);
            }
        }
        /// <summary>
        /// Returns every known pressure unit, each with Enable true since no module is involved,
        /// and uses IsConfig to mark the current selection.
        /// </summary>
        private static void GetPUnits(NngCommMsg msg)
        {
            NngUnits unitReply = new NngUnits();

            try
            {
                ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
                var allUnit = PressureUnit.Collection;
                foreach (var item in allUnit)
                {
                    unitReply.Units.Add(new NngUnit()
                    {
                        Id = item.Id,
                        Name = item.Name,
                        Enable = true,
                        IsConfig = false,
                        IsCustomized = item.IsCustomized
                    });
                }
                // The saved ids mark the selection when any exist; otherwise the default units are
                // marked, matching what GetPUnitConfig would return.
                if (serviceConfig.PUnitConfig.Count > 0)
                {
                    foreach (var item in serviceConfig.PUnitConfig)
                    {
                        // Matched by the string form of Id; saved ids with no known unit are
                        // ignored.
                        var temp = unitReply.Units.FirstOrDefault(o => o.Id.ToString() == item);
                        if (temp != null)
                            temp.IsConfig = true;
                    }
                }
                else
                {

                    var defUnits = PressureUnit.GetDefaultUnits(false);
                    foreach (var item in defUnits)
                    {
                        // Default units are matched by Id directly, with no string conversion.
                        var temp = unitReply.Units.FirstOrDefault(o => o.Id == item.Id);
                        if (temp != null)
                            temp.IsConfig = true;
                    }
                }

            }
            catch (Exception ex)
            {
                unitReply.IsOK = false;
                unitReply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), unitReply);
            }
        }
        /// <summary>
        /// Lists all units for one live module and enables only those its selected pressure range
        /// accepts.
        /// </summary>
        private static void GetPUnitsByModuleId(NngCommMsg msg)
        {
            NngUnits unitReply = new NngUnits();

            try
            {
                var para = msg.GetNngModel<NngSetUpParameters>();
                string moduleId = para.Parameters["Id"];
                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                IModuleDirectConnectionService temp = mServices.FirstOrDefault(o => o.Module.Id == moduleId);
                if (temp == null)
                {
                    unitReply.IsOK = false;
                    unitReply.Msg = "not find Module";
                    return;
                }

                var allUnit = PressureUnit.Collection;

                ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
                // Only Pressure modules get units; a module of another category gets an empty
                // Units list with no error set.
                if (temp.Module.ModuleCategory == ModuleCategory.Pressure)
                {
                    AdditelPressureModule tmodule = (AdditelPressureModule)temp.Module;
                    foreach (var item in allUnit)
                    {
                        unitReply.Units.Add(new NngUnit()
                        {
                            Id = item.Id,
                            Name = item.Name,
                            Enable = tmodule.Channel.SelectedPressureFunctionalItem.PRange.IsQualifiedPressureUnit(item),
                            IsConfig = serviceConfig.PUnitConfig.Contains(item.Id.ToString()),
                            IsCustomized = item.IsCustomized
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                unitReply.IsOK = false;
                unitReply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), unitReply);
            }
        }
        /// <summary>
        /// 获取当前已创建的Modules
        /// </summary>
        /// <param name="msg"></param>
        private static void InitModules(NngCommMsg msg)
        {

            // Reports modules of only two categories: Pressure and HTCorrection modules are
            // converted, any other kind is left out, and a null service list gives an empty Infos
            // list.
            List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
            NngModuleInfos moduleInfos = new NngModuleInfos();

            try
            {
                if (mServices != null)
                {
                    foreach (var item in mServices)
                    {
                        if (item.Module.ModuleCategory == ModuleCategory.Pressure)
                        {
                            AdditelPressureModule module = (AdditelPressureModule)item.Module;
                            NngModuleInfo info = PressureModuleToNngModuleInfo(module);
                            moduleInfos.Infos.Add(info);
                        }
                        else if (item.Module.ModuleCategory == ModuleCategory.HTCorrection)
                        {
                            HTModule module = (HTModule)item.Module;
                            NngModuleInfo info = HTModuleToNngModuleInfo(module);
                            moduleInfos.Infos.Add(info);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                moduleInfos.IsOK = false;
                moduleInfos.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), moduleInfos);
            }
        }
        /// <summary>
        /// Finds one module by both Id and Name and replies with its info.
        /// </summary>
        private static void GetNngModuleInfo(NngCommMsg msg)
        {
            var para = msg.GetNngModel<NngIdAndName>();
            NngModuleInfo? info = null;
            try
            {
                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                // Both Id and Name must match; a module with the right Id but another Name is not
                // found.
                var temp = mServices.FirstOrDefault(o => o.Module.Id == para.Id && o.Module.Name == para.Name);
                // The reply stays null when no module matches, when its category is neither
                // Pressure nor HTCorrection, or when the empty catch swallows an exception, so the
                // receiver must accept a null payload.
                if (temp != null)
                {
                    if (temp.Module.ModuleCategory == ModuleCategory.Pressure)
                    {
                        AdditelPressureModule tmodule = (AdditelPressureModule)temp.Module;
                        info = PressureModuleToNngModuleInfo(tmodule);

                    }
                    else if (temp.Module.ModuleCategory == ModuleCategory.HTCorrection)
                    {
                        HTModule tmodule = (HTModule)temp.Module;
                        info = HTModuleToNngModuleInfo(tmodule);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), info);
            }

        }
        /// <summary>
        /// 取得Module
        /// </summary>
        /// <param name="msg"></param>
        private static void GetModuleByModuleId(NngCommMsg msg)
        {
            NngModuleInfo info = new NngModuleInfo();

            try
            {
                var para = msg.GetNngModel<NngSetUpParameters>();
                string moduleId = para.Parameters["Id"];
                // The virtual module is answered from its in-memory state plus the saved virtual
                // module config, which supplies Enabled, CalculateType and the channel lists.
                if (moduleId.Equals(ModuleManager.Instance.VirtualPressureModule.Id))
                {
                    info = PressureModuleToNngModuleInfo(ModuleManager.Instance.VirtualPressureModule);
                    var config = UserConfigManager.GetVirtualModuleConfig();
                    info.Enabled = config.Enabled;
                    info.CalculateType = config.CalculateType;
                    info.InvolvedDiffChannels = config.InvolvedDiffChannels;
                    info.InvolvedAverageChannels = config.InvolvedAverageChannels;
                    // Returning still runs the finally block, so the filled-in info is what gets
                    // sent.
                    return;
                }

                List<IModuleDirectConnectionService> mServices = ModuleManager.Instance.GetServices();
                IModuleDirectConnectionService temp = mServices.FirstOrDefault(o => o.Module.Id == moduleId);
                // Unknown ids get "Module Id Error", while a known module of another category
                // leaves info as the empty instance created above.
                if (temp == null)
                {
                    info.IsOK = false;
                    info.Msg = "Module Id Error";
                    return;
                }

                if (temp.Module.ModuleCategory == ModuleCategory.Pressure)
                {
                    info = PressureModuleToNngModuleInfo((AdditelPressureModule)temp.Module);
                }
                else if (temp.Module.ModuleCategory == ModuleCategory.HTCorrection)
                {
                    info = HTModuleToNngModuleInfo((HTModule)temp.Module);
                }

            }
            catch (Exception ex)
            {
                // If a conversion threw, info is still the earlier instance, so the error fields
                // are set on it.
                info.IsOK = false;
                info.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), info);
            }
        }
    }
}
