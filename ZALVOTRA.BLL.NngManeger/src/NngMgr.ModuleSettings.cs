/*
 * Applies one setting change, sent as a request message, to a pressure module, a
 * temperature/humidity module or the virtual pressure module, and always answers with the module's
 * resulting state. SetModuleInfo finds the target by Id and dispatches on ModuleSettingType
 * through SetPressureModuleInfo or SetHTModuleInfo. Those call the per-setting helpers, which
 * change the live functional items and then write the change to stored configuration. A failure is
 * shown by setting IsOK to false and Msg on the reply object. On success, the reply is rebuilt
 * from the module after the change, so the caller sees the values the module really holds.
 */
using System;
using System.Linq;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.Moduel;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business.Config;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using static ZALVOTRA.BLL.Modules.ModuleManager;
namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Request handler whose reply is sent in the finally block, so every path sends exactly
        /// one JSON reply under the request's method name: an early return, a lookup failure or a
        /// thrown exception.
        /// </summary>
        private static void SetModuleInfo(NngCommMsg msg)
        {
            // Starts as an empty reply that failure paths fill with IsOK false and a message;
            // successful paths replace it with a freshly built snapshot.
            NngModuleInfo nngModuleInfo = new NngModuleInfo();
            try
            {
                // The request reuses NngModuleInfo as its parameter type: Id picks the module,
                // ModuleSettingType picks the setting, and Channel carries the new values.
                NngModuleInfo nngModuleInfoParams=msg.GetNngModel<NngModuleInfo>();
                string id = nngModuleInfoParams.Id;
                var baseList=ModuleManager.Instance.GetServices();
                // Found before the virtual-module check but only used after it; null here means
                // the Id names no registered service module.
                var baseModule = baseList.FirstOrDefault(o => o.Module.Id == id);
                // The virtual pressure module is matched by its own Id before the service list is
                // consulted. If Id is null, Equals throws and the catch turns that into the reply
                // message.
                if (id.Equals(ModuleManager.Instance.VirtualPressureModule.Id))
                {
                    // The virtual module goes through the same pressure switch. Only VirtualModule
                    // and VirtualChannelRange act on virtual-specific state, and the others
                    // operate on the virtual module like on a real one.
                    SetPressureModuleInfo(nngModuleInfo, nngModuleInfoParams, ModuleManager.Instance.VirtualPressureModule);
                    if (nngModuleInfo.IsOK == false)
                    {
                        return;
                    }
                    // Replaces the reply with a snapshot of the virtual module. The fields below
                    // are then overlaid from the saved virtual configuration, which the pressure
                    // snapshot does not carry.
                    nngModuleInfo = PressureModuleToNngModuleInfo(ModuleManager.Instance.VirtualPressureModule);
                    VirtualModuleConfig virtualModuleConfig = UserConfigManager.GetVirtualModuleConfig();
					nngModuleInfo.Enabled = virtualModuleConfig.Enabled;
                    nngModuleInfo.CalculateType = virtualModuleConfig.CalculateType;
                    nngModuleInfo.InvolvedDiffChannels = virtualModuleConfig.InvolvedDiffChannels;
                    nngModuleInfo.InvolvedAverageChannels = virtualModuleConfig.InvolvedAverageChannels;
                    return;
                }
                // Reached only for non-virtual Ids, so a missing service module is a plain Id
                // error.
                if (baseModule == null)
                {
                    nngModuleInfo.IsOK = false;
                    nngModuleInfo.Msg = "Module Id Error";
                    return;
                }
                // Category decides both the cast and which setting switch applies; pressure and HT
                // modules accept different sets of setting types.
                if (baseModule.Module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
                {
                    // The category is trusted to match the concrete type. A module whose category
                    // says Pressure must be an TelveriaPressureModule, or the cast throws.
                    Obdalio.Business.PressureModule.TelveriaPressureModule telveriaPressureModule=(Obdalio.Business.PressureModule.TelveriaPressureModule)baseModule.Module;
                    SetPressureModuleInfo(nngModuleInfo, nngModuleInfoParams, telveriaPressureModule);
                }
                else if (baseModule.Module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
                {
                    // Same cast rule as the pressure branch: a module whose category is HT must be
                    // an HTModule, or the cast throws and the catch reports the exception message.
                    Obdalio.Business.THModule.HTModule htModule = (Obdalio.Business.THModule.HTModule)baseModule.Module;
                    SetHTModuleInfo(nngModuleInfo, nngModuleInfoParams, htModule);
                }
                else
                {
                    nngModuleInfo.IsOK = false;
                    nngModuleInfo.Msg = "Module Category Error";
                    return;
                }
                // Either switch may have marked the reply as failed. In that case the failed reply
                // is sent instead of a snapshot, so the caller gets the error message.
                if (nngModuleInfo.IsOK==false)
                {
                    return;
                }
                // The same list is searched again, so this normally finds the module already used
                // above; the null check keeps the Id error reply if it does not.
                baseModule = baseList.FirstOrDefault(o => o.Module.Id == id);
                if (baseModule == null)
                {
                    nngModuleInfo.IsOK = false;
                    nngModuleInfo.Msg = "Module Id Error";
                    return;
                }
                // Builds the success reply from the module after the change, using the converter
                // matching its category; any other category leaves the earlier reply in place.
                if (baseModule.Module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
                {
                    nngModuleInfo = PressureModuleToNngModuleInfo((Obdalio.Business.PressureModule.TelveriaPressureModule)baseModule.Module);
                }
                else if (baseModule.Module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
                {
                    nngModuleInfo = HTModuleToNngModuleInfo((Obdalio.Business.THModule.HTModule)baseModule.Module);
                }

            }
            catch (Exception ex)
            {
                // Marks whichever reply object is current at the moment of the exception. This
                // covers bad indexes into the request's FunctionalItems and failing casts.
                nngModuleInfo.IsOK = false;
                nngModuleInfo.Msg = ex.Message;
            }
            finally
            {
                // Runs after every return above, so the reply must not be sent anywhere else in
                // this method.
                ZALVOTRA.BLL.Nng.NngService.Entity.RepSend<NngModuleInfo>(msg.GetMethodName(), nngModuleInfo, SerializeType.Json);
            }
        }
        /// <summary>
        /// Writes into nngModuleInfo only on failure. Stability, Filter, Tare and HeightCorrection
        /// ignore their helpers' results, so those cases never mark the reply as failed here.
        /// </summary>
        private static void SetPressureModuleInfo(NngModuleInfo nngModuleInfo, NngModuleInfo paras, Obdalio.Business.PressureModule.TelveriaPressureModule pm)
        {
            switch (paras.ModuleSettingType)
            {
                case NngModuleSettingType.Ptype:
                    // selectIndex comes from the request and indexes the request's own item list,
                    // not the module's. An index out of range throws and ends as an exception
                    // reply. The pressure type travels as text and is parsed back to the enum in
                    // SetPType.
                    if (!SetPType(pm, paras.Channel.FunctionalItems[paras.Channel.selectIndex].Range.PType.ToString()))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save PType Error";
                    }
                    break;
                case NngModuleSettingType.Unit:
                    if (!SetUnit(pm, paras.Channel.FunctionalItems[paras.Channel.selectIndex].Range.UnitId))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save Unit Error";
                    }
                    break;
                case NngModuleSettingType.Resolution:
                    if (!SetResolution(pm, paras.Channel.FunctionalItems[paras.Channel.selectIndex].Range.Digits))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save Resolution Error";
                    }
                    break;
                // The rate is passed as one window of one second with ReadRate readings, so a
                // ReadRate of 5 asks for five readings per second.
                case NngModuleSettingType.ReadingRate:
                    if (!SetReadingRate(pm, 1, paras.Channel.ModuleParameters.ReadRate))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save Reading Rate Error";
                    }
                    break;
                // Stability and the next three settings report no failure to the caller even when
                // the helper returns false.
                case NngModuleSettingType.Stability:
                    SetStablility(pm, paras.Channel.ModuleParameters.Stability);
                    break;
                case NngModuleSettingType.Filter:
                    SetFilter(pm, paras.Channel.ModuleParameters.Filter);
                    break;
                case NngModuleSettingType.Tare:
                    SetTare(pm,paras.Channel.ModuleParameters.Tare);
                    break;
                case NngModuleSettingType.HeightCorrection:
                    SetHeightCorrection(pm, paras.Channel.ModuleParameters.HeightCorrection);
                    break;
                case NngModuleSettingType.VirtualModule:
                    // Saves the virtual configuration from the request's fields. The range comes
                    // from the first request item and is passed upper value first, then lower. An
                    // empty item list makes First throw and the reply carries that exception.
                    ZALVOTRA.ConfigCenter.UserConfigManager.SetVirtualModuleConfig(paras.Enabled, paras.CalculateType, paras.InvolvedAverageChannels, paras.InvolvedDiffChannels, paras.Channel.FunctionalItems.First().Range.URV, paras.Channel.FunctionalItems.First().Range.LRV);
                    break;
                case NngModuleSettingType.VirtualChannelRange:
                    double LRV = paras.Channel.FunctionalItems.First().Range.LRV;
                    double URV = paras.Channel.FunctionalItems.First().Range.URV;
                    // Always updates the global virtual module, whatever module pm is, using the
                    // first request item's lower and upper values.
                    UpdateVirtualChannelRange(ModuleManager.Instance.VirtualPressureModule, LRV, URV);
                    break;
                // None is listed explicitly but shares the default branch, so an unset type is
                // reported the same as an unsupported one.
                case NngModuleSettingType.None:
                default:
                    nngModuleInfo.IsOK = false;
                    nngModuleInfo.Msg = "Module Setting Type Error";
                    break;
            }
        }
        /// <summary>
        /// HT counterpart of the pressure switch. It has no cases for pressure type, reading rate,
        /// height correction or virtual settings, so those requests fall to the type error.
        /// </summary>
        private static void SetHTModuleInfo(NngModuleInfo nngModuleInfo, NngModuleInfo paras, Obdalio.Business.THModule.HTModule htm)
        {
            switch (paras.ModuleSettingType)
            {
                case NngModuleSettingType.Unit:
                    if (!SetUnit(htm, paras.Channel.FunctionalItems[paras.Channel.selectIndex].Range.UnitId))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save Unit Error";
                    }
                    break;
                case NngModuleSettingType.Resolution:
                    if (!SetResolution(htm, paras.Channel.FunctionalItems[paras.Channel.selectIndex].Range.Digits))
                    {
                        nngModuleInfo.IsOK = false;
                        nngModuleInfo.Msg = "Save Resolution Error";
                    }
                    break;
                case NngModuleSettingType.Stability:
                    SetStablility(htm, paras.Channel.ModuleParameters.Stability);
                    break;
                case NngModuleSettingType.Filter:
                    SetFilter(htm, paras.Channel.ModuleParameters.Filter);
                    break;
				case NngModuleSettingType.Tare:
					SetTare(htm, paras.Channel.ModuleParameters.Tare);
					break;
				case NngModuleSettingType.None:
                default:
                    nngModuleInfo.IsOK = false;
                    nngModuleInfo.Msg = "Module Setting Type Error";
                    break;
            }
        }
        /// <summary>
        /// Applies one pressure type to every pressure item on the channel, keeping each item's
        /// unit and digits. Enum.Parse throws on text that names no PressureType member.
        /// </summary>
        private static bool SetPType(Obdalio.Business.IModule module,string strPType)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                foreach (Obdalio.Business.Pressure.PressureFunctionalItem pfi in pm.Channel.PressureFunctionalItems)
                {
                    // When SetParameters fails, the identical call is made once more, and only a
                    // second failure returns false. A success on this first call also clears that
                    // item's statistics and saves it.
                    if (!pfi.SetParameters(Enum.Parse<Obdalio.Core.PressureType>(strPType), pfi.PUnit, pfi.PRange.Digits))
                    {
                        // If this second attempt succeeds, the loop moves to the next item without
                        // the reset and save done in the else branch.
                        if (!pfi.SetParameters(Enum.Parse<Obdalio.Core.PressureType>(strPType), pfi.PUnit, pfi.PRange.Digits))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Statistics may be null; the null-conditional skips the reset then.
                        pfi.Statistics?.Reset();
                        SavePressureModuleConfig(pfi);
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Changes the display unit. For pressure with auto-range on, every pressure item gets the
        /// new unit, each with the selected item's type and digits; otherwise only the selected
        /// item changes. Returns false on the first item that rejects the change; earlier items
        /// keep the new unit.
        /// </summary>
        private static bool SetUnit(Obdalio.Business.IModule module, int unitId)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                // Captured before any change so statistics are cleared only when the unit really
                // differs; resending the current unit keeps them.
                int originUnitId = pm.Channel.PUnit.Id;
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var i in pm.Channel.FunctionalItems)
                    {
                        Obdalio.Business.Pressure.PressureFunctionalItem? pfi = i as Obdalio.Business.Pressure.PressureFunctionalItem;
                        if (pfi != null)
                        {
                            // GetUnitById is cast with as, so an id that does not name a pressure
                            // unit reaches SetParameters as null.
                            if (!pfi.SetParameters(pm.Channel.SelectedPressureFunctionalItem.PType,
                                Obdalio.Core.Units.GetUnitById(unitId) as Obdalio.Core.PressureUnit,
                                pm.Channel.SelectedPressureFunctionalItem.PRange.Digits))
                            {
                                return false;
                            }
                            // In auto-range mode only the selected item's statistics are cleared,
                            // once per loop pass, not those of the item just changed.
                            if (originUnitId != unitId)
                            {
                                pm.Channel.SelectedPressureFunctionalItem.Statistics?.Reset();
                            }
                            SavePressureModuleConfig(pm, pfi);
                        }
                    }
                }
                else
                {
                    if (!pm.Channel.SelectedPressureFunctionalItem.SetParameters(pm.Channel.SelectedPressureFunctionalItem.PType,
                                Obdalio.Core.Units.GetUnitById(unitId) as Obdalio.Core.PressureUnit,
                                pm.Channel.SelectedPressureFunctionalItem.PRange.Digits))
                    {
                        return false;
                    }
					if (originUnitId != unitId)
					{
						pm.Channel.SelectedPressureFunctionalItem.Statistics?.Reset();
					}
					SavePressureModuleConfig(pm);
				}

				return true;
            }
            else if (module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
            {
                Obdalio.Business.THModule.HTModule htm = (Obdalio.Business.THModule.HTModule)module;
                // Humidity items have no selectable unit, so a unit change on them always fails.
                if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Humidity.HumidityFunctionalItem)
                {
                    return false;
                }
                else if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Temperature.TemperatureFunctionalItem ftm)
                {
                    // The temperature unit is stored in the user's personalization configuration,
                    // not in a per-module configuration as for pressure.
                    PersonalizationConfig personalizationConfig= UserConfigManager.GetPersonalizationConfig();
                    Obdalio.Core.TemperatureUnit? tUnit = Obdalio.Core.Units.GetUnitById(unitId) as Obdalio.Core.TemperatureUnit;
                    // Keeps the current digits and changes only the unit; tUnit is null when the
                    // id does not name a temperature unit.
                    if (!ftm.SetParameters(tUnit, ftm.Digits))
                    {
                        return false;
                    }
					else
                    {
						// Unlike pressure, statistics are cleared on every successful call, even
						// when the unit stays the same.
						ftm.Statistics?.Reset();
						personalizationConfig.TUnit=tUnit; 
						UserConfigManager.SetPersonalizationConfig(personalizationConfig);
					}
					return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Changes the number of shown digits. Pressure follows the same auto-range rule as
        /// SetUnit; HT changes only the selected item, temperature or humidity.
        /// </summary>
        private static bool SetResolution(Obdalio.Business.IModule module, int digits)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                // Items that are not pressure items are skipped, not treated as errors. The method
                // stops on the first rejection, and items changed before it stay changed.
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var i in pm.Channel.FunctionalItems)
                    {
                        Obdalio.Business.Pressure.PressureFunctionalItem? pfi = i as Obdalio.Business.Pressure.PressureFunctionalItem;
                        if (pfi == null)
                        {
                            continue;
                        }
                        if (!pfi.SetParameters(pfi.PType, pfi.PUnit, digits))
                            return false;
                        SavePressureModuleConfig(pm, pfi);
                    }
                    return true;
                }
                else
                {
                    var pfi = pm.Channel.SelectedPressureFunctionalItem;
                    // The single-item path reads the unit from PRange.Unit, while the auto-range
                    // loop uses PUnit; both keep the item's current unit.
                    if (pfi == null || !pfi.SetParameters(pfi.PType, pfi.PRange.Unit as Obdalio.Core.PressureUnit, digits))
                    {
                        return false;
                    }
                    SavePressureModuleConfig(pm);
                }
                return true;
            }
            else if (module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
            {
                Obdalio.Business.THModule.HTModule htm = (Obdalio.Business.THModule.HTModule)module;
                // Temperature keeps its current unit, and humidity takes only digits. Either way
                // the whole HT module configuration is saved afterwards.
                if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Temperature.TemperatureFunctionalItem temperature)
                {
                    if (!temperature.SetParameters(temperature.Range.Unit as Obdalio.Core.TemperatureUnit, digits))
                    {
                        return false;
                    }
                    SaveHTModuleConfig(htm);
                    return true;
                }
                else if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Humidity.HumidityFunctionalItem humidity)
                {
                    if (!humidity.SetParameters(digits))
                    {
                        return false;
                    }
                    SaveHTModuleConfig(htm);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Only pressure modules support a reading rate; HT and any other category return false.
        /// </summary>
        private static bool SetReadingRate(Obdalio.Business.IModule module, int seconds, int count)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var i in pm.Channel.FunctionalItems)
                    {
                        Obdalio.Business.Pressure.PressureFunctionalItem? pfi = i as Obdalio.Business.Pressure.PressureFunctionalItem;
                        if (pfi == null)
                        {
                            continue;
                        }
                        if (!pfi.SetReadingRate(seconds, count))
                            return false;
                        SavePressureModuleConfig(pm, pfi);
                    }
                    return true;
                }
                else
                {
                    Obdalio.Business.Pressure.PressureFunctionalItem? pfi = pm.Channel.SelectedPressureFunctionalItem;
                    // The comparison with true covers both a null selected item and a rejected
                    // rate, so either returns false.
                    if (pfi?.SetReadingRate(seconds, count) != true)
                    {
                        return false;
                    }
                    SavePressureModuleConfig(pm);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the selected item's current stability settings, changes them from the request and
        /// writes the same object to the affected items and to user configuration. With auto-range
        /// on, every pressure item gets the same settings.
        /// </summary>
        private static bool SetStablility(Obdalio.Business.IModule module, NngStability nngStability)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                // FuncMgr is asserted non-null; a null there throws and ends as an exception
                // reply.
                StabilityConfig stabilityConfig = pm.Channel.SelectedPressureFunctionalItem.FuncMgr!.configHelper.GetStabilityConfig();

                // When disabling, the stored type, value and time are left as they were and only
                // Enable changes, so turning it on again without new values keeps the old ones.
                if (nngStability.Enable == true)
                {
                    stabilityConfig.StabilityType = Obdalio.Business.ProcessFunctions.StabilityType.StabilityValue;
                    stabilityConfig.IsStabilityValueInPercent = nngStability.IsStabilityValueInPercent;
                    stabilityConfig.StabilityValueInPercent = nngStability.StabilityValueInPercent;
                    // The request value is taken as being in the channel's current unit and is
                    // stored in kPa. The stored setting then stays the same when the shown unit
                    // changes later.
                    stabilityConfig.StabilityValue = Obdalio.Core.Unit.Convert(nngStability.StabilityValue, pm.Channel.PUnit, Obdalio.Core.PressureUnit.kPa);
                    stabilityConfig.StabilityUnit = Obdalio.Core.PressureUnit.kPa;
                    stabilityConfig.StabilityTimeSeconds = nngStability.StabilityTime;
                }

                stabilityConfig.Enable = nngStability.Enable;
                // Every auto-range item gets the same settings object, and each is saved under its
                // own range text.
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var i in pm.Channel.FunctionalItems)
                    {
                        Obdalio.Business.Pressure.PressureFunctionalItem? pfi = i as Obdalio.Business.Pressure.PressureFunctionalItem;
                        if (pfi == null)
                        {
                            continue;
                        }
                        pfi.FuncMgr.configHelper.SetStabilityConfig(stabilityConfig, pm.Channel.Range);
                        // Inner modules are saved under their name and external ones under their
                        // serial number, together with range text and category.
                        UserConfigManager.SetStabilityConfig(pm.IsInnerModule ? pm.Name : pm.SN, pfi.InnerRange.RangeText, pm.ModuleCategory.ToString(), stabilityConfig);
                    }
                }
                else
                {
                    pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(stabilityConfig, pm.Channel.Range);
                    UserConfigManager.SetStabilityConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText(), pm.ModuleCategory.ToString(), stabilityConfig);

                }
                return true;
            }
            else if (module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
            {
                Obdalio.Business.THModule.HTModule htm = (Obdalio.Business.THModule.HTModule)module;
                // The HT path touches only the selected item and always saves under the serial
                // number.
                StabilityConfig stabilityConfig = htm.Channel.SelectedFunctionalItem.FuncMgr!.configHelper.GetStabilityConfig();

                if (nngStability.Enable == true)
                {
                    stabilityConfig.StabilityType = Obdalio.Business.ProcessFunctions.StabilityType.StabilityValue;
                    stabilityConfig.IsStabilityValueInPercent = nngStability.IsStabilityValueInPercent;
                    stabilityConfig.StabilityValueInPercent = nngStability.StabilityValueInPercent;
                    // Converts to %RH for humidity or to °C for temperature. If the item is
                    // neither, the value and unit keep their previous stored values while the time
                    // and flags still change.
                    if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Humidity.HumidityFunctionalItem humidity)
                    {
                        stabilityConfig.StabilityValue = Obdalio.Core.Unit.Convert(nngStability.StabilityValue, humidity.Range.Unit, Obdalio.Core.HumidityUnit.RH);
                        stabilityConfig.StabilityUnit = Obdalio.Core.HumidityUnit.RH;
                    }
                    else if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Temperature.TemperatureFunctionalItem temperature)
                    {
                        stabilityConfig.StabilityValue = Obdalio.Core.Unit.Convert(nngStability.StabilityValue, temperature.Range.Unit, Obdalio.Core.TemperatureUnit.C);
                        stabilityConfig.StabilityUnit = Obdalio.Core.TemperatureUnit.C;
                    }
                    stabilityConfig.StabilityTimeSeconds = nngStability.StabilityTime;
                }

                stabilityConfig.Enable = nngStability.Enable;
                htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(stabilityConfig, htm.Channel.Range);
                UserConfigManager.SetStabilityConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText(), htm.ModuleCategory.ToString(), stabilityConfig);

                return true;
            }
            return false;
        }
        /// <summary>
        /// Same read, change and write pattern as SetStablility, for the smoothing filter. Only an
        /// enabled request overwrites type, delta, factor and time.
        /// </summary>
        private static bool SetFilter(Obdalio.Business.IModule module, NngFilter nngFilter)
        {
            if (module.ModuleCategory == Obdalio.Business.ModuleCategory.Pressure)
            {
                Obdalio.Business.PressureModule.TelveriaPressureModule pm = (Obdalio.Business.PressureModule.TelveriaPressureModule)module;
                // Both FuncMgr and the returned config are asserted non-null; a null throws and is
                // reported through the exception reply.
                FilterConfig filterConfig = pm.Channel.SelectedPressureFunctionalItem.FuncMgr!.configHelper.GetFilterConfig()!;

                if (nngFilter.Enable == true)
                {
                    // Any request type other than QuickFollow, including values added later,
                    // becomes FirstOrder.
                    filterConfig.FilterType = nngFilter.FilterType == NngFilterType.QuickFollow ?
                        Obdalio.Business.ProcessFunctions.FilterType.QuickFollow :
                        Obdalio.Business.ProcessFunctions.FilterType.FirstOrder;
                    // For pressure, the quick-follow threshold comes from the selected item, not
                    // from the request, and is stored in kPa.
                    filterConfig.MaxDelta = pm.Channel.SelectedPressureFunctionalItem.FilterQuickFollowDelta_kPa;
                    filterConfig.MaxDeltaUnit = Obdalio.Core.PressureUnit.kPa;
                    filterConfig.FirstOrderFilterFactor = nngFilter.FirstOrderFilterFactor;
                    filterConfig.FilterTimeSeconds = nngFilter.FilterTime;
                }

                filterConfig.Enable = nngFilter.Enable;
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var i in pm.Channel.FunctionalItems)
                    {
                        Obdalio.Business.Pressure.PressureFunctionalItem? pfi = i as Obdalio.Business.Pressure.PressureFunctionalItem;
                        if (pfi == null)
                        {
                            continue;
                        }
                        // Each auto-range pressure item gets the same filter object and is saved
                        // under its own range text.
                        pfi.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                        UserConfigManager.SetFilterConfig(pm.IsInnerModule ? pm.Name : pm.SN, pfi.InnerRange.RangeText, pm.ModuleCategory.ToString(), filterConfig);
                    }
                }
                else
                {
                    pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                    UserConfigManager.SetFilterConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText(), pm.ModuleCategory.ToString(), filterConfig);
                }
                return true;
            }
            else if (module.ModuleCategory == Obdalio.Business.ModuleCategory.HT)
            {
                Obdalio.Business.THModule.HTModule htm = (Obdalio.Business.THModule.HTModule)module;
                FilterConfig filterConfig = htm.Channel.SelectedFunctionalItem.FuncMgr!.configHelper.GetFilterConfig()!;

                if (nngFilter.Enable == true)
                {
                    filterConfig.FilterType = nngFilter.FilterType == NngFilterType.QuickFollow ?
                        Obdalio.Business.ProcessFunctions.FilterType.QuickFollow :
                        Obdalio.Business.ProcessFunctions.FilterType.FirstOrder;
                    if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Humidity.HumidityFunctionalItem humidity)
                    {
                        // The threshold is one thousandth of the span, so a span of 100 %RH gives
                        // 0.1 %RH.
                        filterConfig.MaxDelta = humidity.Range.Span * 0.001;
                        filterConfig.MaxDeltaUnit = Obdalio.Core.HumidityUnit.RH;
                    }
                    else if (htm.Channel.SelectedFunctionalItem is Obdalio.Business.Temperature.TemperatureFunctionalItem temperature)
                    {
                        // Uses the inner range span in °C, so a 200 °C span gives 0.2 °C whatever
                        // unit is shown.
                        filterConfig.MaxDelta = temperature.InnerRange.Span_C * 0.001;
                        filterConfig.MaxDeltaUnit = Obdalio.Core.TemperatureUnit.C;
                    }
                    filterConfig.FirstOrderFilterFactor = nngFilter.FirstOrderFilterFactor;
                    filterConfig.FilterTimeSeconds = nngFilter.FilterTime;
                }

                filterConfig.Enable = nngFilter.Enable;
                htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                // HT filter settings are saved under the serial number only, matching the HT
                // stability save above.
                UserConfigManager.SetFilterConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText(), htm.ModuleCategory.ToString(), filterConfig);

                return true;
            }
            return false;
        }
    }
}
