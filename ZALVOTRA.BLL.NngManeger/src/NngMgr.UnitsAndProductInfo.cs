/*
 * Serves request-reply messages for the measurement unit lists, the system temperature and rate
 * units and the product information, and applies stored range and unit settings to a pressure
 * module. Each message handler builds its reply object first and fills it inside a try block. An
 * exception sets IsOK to false and copies the exception text into Msg. The finally block then
 * sends the reply through NngService.Entity.RepSend under the request's method name, so an early
 * return or a failure still answers the caller. Settings are read from UserConfigManager or
 * MfrConfigManager, changed, and written back whole.
 */
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Business;
using Obdalio.Business.Temperature;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.THModule;
using Obdalio.Core;
namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Stored settings are keyed by the module's Name for inner modules and by its SN
        /// otherwise. The method may change selectRangeConfig and persist it before reading the
        /// per-range configs. The range text it settles on selects the pressure, stability, filter,
        /// tare and height-correction configs.
        /// </summary>
        public static void SetPressureModuleConfig(TelveriaPressureModule pm, ConfigCenter.Config.ModuleSelectRangeConfig selectRangeConfig)
        {
            string range = string.Empty;
            // With no stored selection, the range of the currently selected item is saved as the
            // selection, so a later call takes the matching branch instead.
            if (string.IsNullOrEmpty(selectRangeConfig.SelectRange))
            {
                selectRangeConfig.SelectRange = pm.Channel.GetSelectFunctionItemInnerRangeText();
                UserConfigManager.SetModuleSelectRangeConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.ModuleCategory.ToString(), selectRangeConfig);
            }
            else
            {
                // Compares trimmed range texts, so a stored " 2MPa " still matches an item whose
                // text is "2MPa".
                var item = pm.Channel.FunctionalItems.FirstOrDefault(o => (o as PressureFunctionalItem).InnerRange.RangeText.Trim() == selectRangeConfig.SelectRange.Trim());
                if (item == null)
                {
                    // The stored range matches no functional item, so the stored selection is
                    // overwritten with the currently selected item's range and persisted; the
                    // module's selection is left as it is.
                    selectRangeConfig.SelectRange = pm.Channel.SelectedPressureFunctionalItem.InnerRange.ToString().Trim();
                    UserConfigManager.SetModuleSelectRangeConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.ModuleCategory.ToString(), selectRangeConfig);
                }
                else
                {
                    // Keeps the same item list and only moves the selection to the matched item.
                    // The later reads of SelectedPressureFunctionalItem depend on this.
                    pm.Channel.SetFunctionalItems(pm.Channel.FunctionalItems, item);
                }
            }
            // This trimmed text is the key for the per-range pressure module config read below.
            range = selectRangeConfig.SelectRange.Trim();
            var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
            var serviceConfig = UserConfigManager.GetServiceConfig();
            var pressureModuleConfig = UserConfigManager.GetPressureModuleConfig(pm.IsInnerModule ? pm.Name : pm.SN, range.Trim());
            PressureType pType = pm.Channel.SelectedPressureFunctionalItem.PType;
            // A config with Unit.Empty has no saved unit for this range, so the else branch keeps
            // the item's own unit and digits.
            if (pressureModuleConfig.Unit != Obdalio.Core.Unit.Empty)
            {
                // The saved pressure type replaces the item's type only when the product allows
                // type changes and the ATM setting mode is not User.
                if (productFeatureConfig.IsSupportPressureTypeChange && serviceConfig.ATMSettingMode != ATMSettingType.User && pressureModuleConfig.PressureType != pType)
                {
                    pType = pressureModuleConfig.PressureType;
                }
                // This check runs after the type choice, so a module acting as the system
                // atmosphere reference is set to type G whatever was saved or allowed.
                if (pm.AsSystemATM)
                {
                    pType = PressureType.G;
                }
                // Applies the chosen type together with the saved unit and resolution.
                pm.Channel.SelectedPressureFunctionalItem.SetParameters(pType, pressureModuleConfig.Unit as PressureUnit, pressureModuleConfig.Resolution);
                // A saved reading rate below 1 is raised to 1, for example 0 becomes 1 and 5 stays
                // 5. When the first call returns false it is made once more and that second result
                // is not checked.
                bool apply = pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, pressureModuleConfig.ReadingRate < 1 ? 1 : pressureModuleConfig.ReadingRate);
                if (!apply)
                    pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, pressureModuleConfig.ReadingRate < 1 ? 1 : pressureModuleConfig.ReadingRate);
            }
            else
            {
                // Same rule as the saved-unit branch, but the product's default pressure type is
                // the candidate instead of a saved one.
                if (productFeatureConfig.IsSupportPressureTypeChange && serviceConfig.ATMSettingMode != ATMSettingType.User && productFeatureConfig.DefaultPressureType != pType)
                {
                    pType = productFeatureConfig.DefaultPressureType;
                }
                if (pm.AsSystemATM)
                {
                    pType = PressureType.G;
                }
                // Only the pressure type can change here; the unit and the digits of the range are
                // passed back unchanged.
                pm.Channel.SelectedPressureFunctionalItem.SetParameters(pType, pm.Channel.SelectedPressureFunctionalItem.PUnit, pm.Channel.SelectedPressureFunctionalItem.PRange.Digits);
                // With no saved config the reading rate is set to 3, again retried once if the
                // first call returns false.
                bool apply = pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, 3);
                if (!apply)
                    pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, 3);
            }

            // The remaining settings are looked up by the range text of the item selected at this
            // point, which reflects the selection made above. The stability config also receives
            // the channel range.
            pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(UserConfigManager.GetStabilityConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()), pm.Channel.Range);
            pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetFilterConfig(UserConfigManager.GetFilterConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()));
            // The filter's first-order delta reference is 0.0001 of the range span in kPa, for
            // example a 1000 kPa span gives 0.1. The null-conditional call skips this when the
            // item has no Filter process function.
            pm.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<Obdalio.Business.ProcessFunctions.Filter>()?.SetVariableFactorFirstOrderDeltaReference(pm.Channel.SelectedPressureFunctionalItem.InnerRange.Span_kPa * 0.0001);
            pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetTareConfig(UserConfigManager.GetTareConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()));
            pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetHeightCorrectionConfig(UserConfigManager.GetHeightCorrectionConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()), true);
        }

        /// <summary>
        /// 获取当前单位列表
        /// </summary>
        /// <param name="msg"></param>
        private static void GetRateUnit(NngCommMsg msg)
        {
            // Lists every rate unit with IsConfig set to true, because rate units have no per-unit
            // configuration list, and marks the unit stored in the personalization config as
            // selected.
            var commMsg = new NngUnits();
            try
            {
                var units = RateUnit.Collection;
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                foreach (var unit in units)
                {
                    commMsg.Units.Add(new NngUnit
                    {
                        Id = unit.Id,
                        Name = unit.Name,
                        Enable = true,
                        IsConfig = true
                    });
                }

                // Reading the personalization config inside the try means a read failure also
                // comes back as an IsOK false reply.
                commMsg.SelectedId = personalizationConfig.RUnit.Id;
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 设置系统温度单位
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemTemperatureUnit(NngCommMsg msg)
        {
            var commMsg = new NngReplyMsg();
            try
            {
                // The request carries the unit Id as a string under the "Id" key. A missing key or
                // a non-numeric value throws, and the reply reports the exception text.
                var paras = msg.GetNngModel<NngSetUpParameters>();

                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                // The explicit cast throws when GetUnitById returns a non-null unit that is not a
                // TemperatureUnit, and then the config is not saved.
                personalizationConfig.TUnit = (TemperatureUnit)Units.GetUnitById(int.Parse(paras.Parameters["Id"]));
                // Only HT modules whose channel signal is Temperature take the new unit right
                // away; other modules are left unchanged.
                var modules = ModuleManager.Instance.GetServices().Where(o => (o.Module as HTModule) != null && (o.Module as HTModule).Channel.Signal == SignalCategory.Temperature);
                foreach (var m in modules)
                {
                    var fi = (m.Module as Obdalio.Business.THModule.HTModule).Channel.SelectedFunctionalItem as TemperatureFunctionalItem;
                    if (fi != null)
                    {
                        // Changes the unit of the live functional item and keeps its current
                        // digits.
                        fi.SetParameters(personalizationConfig.TUnit, fi.Digits);
                    }
                }
                // Saved after the modules are updated, so an exception in the loop leaves the
                // stored unit unchanged even if some modules already switched.
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 设置系统速率单位
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemRateUnit(NngCommMsg msg)
        {
            var commMsg = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSetUpParameters>();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                // Unlike the temperature setter, this only stores the new rate unit; no running
                // module is touched.
                personalizationConfig.RUnit = (RateUnit)Units.GetUnitById(int.Parse(paras.Parameters["Id"]));
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 获取温度单位
        /// </summary>
        /// <param name="msg"></param>
        private static void GetTUnits(NngCommMsg msg)
        {
            var commMsg = new NngUnits();
            try
            {
                // Every temperature unit is returned. IsConfig starts false and is set by the
                // configured list below.
                var units = TemperatureUnit.Collection;
                var service = UserConfigManager.GetServiceConfig();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                foreach (var unit in units)
                {
                    commMsg.Units.Add(new NngUnit
                    {
                        Id = unit.Id,
                        Name = unit.Name,
                        Enable = true,
                        IsConfig = false
                    });
                }
                // An empty TUnitConfig means no restriction, so every unit is flagged as
                // configured. Otherwise only listed Ids are flagged. For example ["2"] flags just
                // the unit whose Id is 2, and Ids with no matching unit are ignored.
                if (service.TUnitConfig.Count > 0)
                {
                    foreach (string unitId in service.TUnitConfig)
                    {
                        // Ids are stored as strings, so each unit's Id is compared through
                        // ToString.
                        var unit = commMsg.Units.FirstOrDefault(o => o.Id.ToString() == unitId);
                        if (unit != null) unit.IsConfig = true;
                    }
                }
                else
                {
                    foreach (var unit in commMsg.Units)
                    {
                        unit.IsConfig = true;
                    }
                }
                commMsg.SelectedId = personalizationConfig.TUnit.Id;
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 保存温度单位配置
        /// </summary>
        /// <param name="msg"></param>
        private static void SetTUnitConfig(NngCommMsg msg)
        {
            var commMsg = new NngReplyMsg();
            try
            {
                // Only the Ids of the posted units are kept. Their names and flags are ignored.
                var units = msg.GetNngModel<NngUnits>();
                var ids = new List<string>();
                foreach (var unit in units.Units)
                {
                    ids.Add(unit.Id.ToString());
                }
                var service = UserConfigManager.GetServiceConfig();
                // Replaces the whole stored list. Posting an empty list clears it, and the getters
                // then treat every unit as configured.
                service.TUnitConfig = ids;
                UserConfigManager.SetServiceConfig(service);
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 获取温度配置
        /// </summary>
        /// <param name="msg"></param>
        private static void GetTUnitConfig(NngCommMsg msg)
        {
            var commMsg = new NngUnits();
            try
            {
                var units = TemperatureUnit.Collection;
                var service = UserConfigManager.GetServiceConfig();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                // Unlike GetTUnits, only configured units are returned. An empty list returns
                // every unit, and otherwise units appear in the stored list's order.
                if (service.TUnitConfig.Count < 1)
                {
                    foreach (var unit in units)
                    {
                        commMsg.Units.Add(new NngUnit
                        {
                            Id = unit.Id,
                            Name = unit.Name,
                            Enable = true,
                            IsConfig = true
                        });
                    }
                }
                else
                {
                    foreach (string unitId in service.TUnitConfig)
                    {
                        // Stored Ids with no matching temperature unit are skipped silently.
                        var unit = units.FirstOrDefault(o => o.Id.ToString() == unitId);
                        if (unit != null)
                        {
                            commMsg.Units.Add(new NngUnit
                            {
                                Id = unit.Id,
                                Name = unit.Name,
                                Enable = true,
                                IsConfig = true
                            });
                        }
                    }
                }
                commMsg.SelectedId = personalizationConfig.TUnit.Id;
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }

        /// <summary>
        /// 获取指定模块的温度配置
        /// </summary>
        /// <param name="msg"></param>
        private static void GetTUnitConfigByModuleId(NngCommMsg msg)
        {
            var commMsg = new NngUnits();
            try
            {
                var param = msg.GetNngModel<NngSetUpParameters>();
                string id = param.Parameters["Id"];
                var modules = ModuleManager.Instance.GetServices();
                // Modules are matched by exact Id string; when none matches, the first match is
                // not found and the method returns.
                var module = modules.FirstOrDefault(o => { return o.Module.Id == id; });
                if (module == null)
                {
                    commMsg.IsOK = false;
                    commMsg.Msg = "not find Module";
                    // Returning here still runs the finally block, so the caller receives the
                    // failure reply.
                    return;
                }
                var units = TemperatureUnit.Collection;
                var service = UserConfigManager.GetServiceConfig();
                var htModule = module.Module as HTModule;
                if (htModule != null)
                {
                    // Only units in the stored list are added, so an empty TUnitConfig yields an
                    // empty list here, unlike GetTUnitConfig. Because every added unit comes from
                    // that list, IsConfig is true for each.
                    foreach (string unitId in service.TUnitConfig)
                    {
                        var unit = units.FirstOrDefault(o => o.Id.ToString() == unitId);
                        if (unit != null)
                        {
                            commMsg.Units.Add(new NngUnit
                            {
                                Id = unit.Id,
                                Name = unit.Name,
                                Enable = true,
                                IsConfig = service.TUnitConfig.Contains(unit.Id.ToString())
                            });
                        }
                    }
                }
                else
                {
                    // A module that is not an HT module gets an error reply with no units.
                    commMsg.IsOK = false;
                    commMsg.Msg = "Module Type Error";
                }
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        /// <summary>
        /// 获取指定模块的温度单位
        /// </summary>
        /// <param name="msg"></param>
        private static void GetTUnitsByModuleId(NngCommMsg msg)
        {
            var commMsg = new NngUnits();
            try
            {
                var param = msg.GetNngModel<NngSetUpParameters>();
                string id = param.Parameters["Id"];
                var modules = ModuleManager.Instance.GetServices();
                var module = modules.FirstOrDefault(o => { return o.Module.Id == id; });
                if (module == null)
                {
                    commMsg.IsOK = false;
                    commMsg.Msg = "not find Module";
                    return;
                }
                var service = UserConfigManager.GetServiceConfig();
                var units = TemperatureUnit.Collection;
                // Only modules of category T get the full unit list; for any other category the
                // reply carries an empty list and IsOK is not changed.
                if (module.Module.ModuleCategory == ModuleCategory.T)
                {
                    var ht = (HTModule)module.Module;
                    foreach (var unit in units)
                    {
                        commMsg.Units.Add(new NngUnit
                        {
                            Id = unit.Id,
                            Name = unit.Name,
                            Enable = true,
                            IsConfig = service.TUnitConfig.Contains(unit.Id.ToString())
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
        public static void SetProductInfo(NngCommMsg msg)
        {
            var commMsg = new NngReplyMsg();
            try
            {
                // The posted fields overwrite the stored product info field by field, then the
                // whole record is saved.
                var nngPrdUpdate = msg.GetNngModel<NngProductAbout>();
                var prdInfo = MfrConfigManager.GetProductInfoConfig();
                prdInfo.SN = nngPrdUpdate.ProductSN;
                prdInfo.Model = nngPrdUpdate.ProductModel;
                prdInfo.ManufactureDate = nngPrdUpdate.ProductManufactureDate;
                prdInfo.Tag = nngPrdUpdate.ProductTag;
                prdInfo.Name = nngPrdUpdate.ProductName;
                prdInfo.Factory = nngPrdUpdate.ProductFactory;
                // ProductID is replaced only by one of the two accepted values; any other value
                // keeps the stored one. A null ProductID throws here, so nothing is saved and the
                // reply reports the error.
                if (nngPrdUpdate.ProductID.Equals("PPIa") || nngPrdUpdate.ProductID.Equals("PPIb"))
                {
                    prdInfo.ProductID = nngPrdUpdate.ProductID;
                }
                MfrConfigManager.SetProductInfoConfig(prdInfo);
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }

        public static void GetProductInfo(NngCommMsg msg)
        {
            var commMsg = new NngProductAbout();
            try
            {
                // The service config decides below how pressure range texts are formatted.
                var service = UserConfigManager.GetServiceConfig();
                var prdInfo = MfrConfigManager.GetProductInfoConfig();
                commMsg.ProductModel = prdInfo.Model;
                commMsg.ProductSN = prdInfo.SN;
                commMsg.ProductTag = prdInfo.Tag;
                commMsg.ProductName = prdInfo.Name;
                commMsg.ProductManufactureDate = prdInfo.ManufactureDate;
                commMsg.ProductFactory = prdInfo.Factory;
                commMsg.ProductID = prdInfo.ProductID;
                // The firmware version in the reply comes from the stored HostVersion.
                commMsg.ProductFirmwareVersion = prdInfo.HostVersion;
                commMsg.Modules = new List<NngModuleAbout>();
                var modules = ModuleManager.Instance.GetServices();
                foreach (var m in modules)
                {
                    // Pressure and temperature modules are each described with their channel name,
                    // serial number, software version and one range entry per functional item.
                    // Modules of any other category are left out.
                    if (m.Module.ModuleCategory == ModuleCategory.P)
                    {
                        var md = (TelveriaPressureModule)m.Module;
                        var md_info = new NngModuleAbout();
                        md_info.ChannelId = md.Name;
                        foreach (var fi in md.Channel.FunctionalItems)
                        {
                            // A direct cast, so a pressure module item of another type throws and
                            // the whole reply fails.
                            var fin = (PressureFunctionalItem)fi;
                            // With full-name display the unit is the inner range's unit name;
                            // otherwise it is the unit text of the item's reference process value.
                            var unitText = service.IsPressureTypeDisplayFullName ? fin.InnerRange.PUnit.Name : fin.VarMgr.Ref.PV.UnitText;
                            string range = string.Empty;
                            if (service.IsPressureTypeDisplayFullName)
                            {
                                // Full-name display rebuilds the text from the bare range and the
                                // chosen unit name. For example a bare range "0~2" with unit name
                                // "MPa" gives "0~2 MPa".
                                range = fin.InnerRange.RangeTextWithoutUnit + " " + unitText;
                            }
                            else
                            {
                                range = fin.InnerRange.RangeText;
                            }
                            // Each entry is the range text and the accuracy joined by a comma, for
                            // example "0~2 MPa,0.05".
                            md_info.ModuleRanges.Add($"{range},{fin.InnerRange.Accuracy.ToString()}");
                        }
                        md_info.SN = md.SN;
                        md_info.Version = md.SWVersion.Text;
                        commMsg.Modules.Add(md_info);
                    }
                    else if (m.Module.ModuleCategory == ModuleCategory.T)
                    {
                        var md = (Obdalio.Business.THModule.HTModule)m.Module;
                        var md_info = new NngModuleAbout();
                        md_info.ChannelId = md.Name;
                        foreach (var fi in md.Channel.FunctionalItems)
                        {
                            // Temperature items use the functional item's own range text and
                            // accuracy in the same "range,accuracy" form.
                            md_info.ModuleRanges.Add($"{fi.RangeText},{fi.Range.Accuracy}");
                        }
                        md_info.SN = md.SN;
                        md_info.Version = md.SWVersion.Text;
                        commMsg.Modules.Add(md_info);
                    }
                    else
                    {
                        continue;
                    }
                }
                // 强制按名字排序
                commMsg.Modules = commMsg.Modules.OrderBy(o => o.ChannelId).ToList();
            }
            catch (Exception ex)
            {
                commMsg.IsOK = false;
                commMsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), commMsg);
            }
        }
    }
}
