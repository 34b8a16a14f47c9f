/*
 * Turns a humidity or temperature module's selected channel settings into a transport model, and
 * answers request messages that change or restore stability, filter and reading-rate settings on
 * pressure modules or that list atmospheric reference choices. Each handler decodes its model from
 * the message, finds the module by Id among the ModuleManager services, checks that it is a
 * pressure module, and acts through the selected functional item's config helper or through saved
 * user config. Every handler builds its reply first and sends it from a finally block under the
 * incoming method name. Early returns and caught exceptions therefore still produce a reply that
 * carries IsOK and Msg.
 */
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.Humidity;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Temperature;
using Obdalio.Business.THModule;
using Obdalio.Core;
using Obdalio.DotNetEx;
using FilterConfig = Obdalio.Business.Config.FilterConfig;
using FilterType = Obdalio.Business.ProcessFunctions.FilterType;
using IFunctionalItem = Obdalio.Business.IFunctionalItem;
using NngFilterType = ZALVOTRA.Common.NngFilterType;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Builds the whole reply from the module's live channel state: identity and online status,
        /// then stability, filter, tare and height-correction settings from the selected functional
        /// item's config helper, then one range entry per functional item. A null module returns
        /// early with IsOK false and "Module Error", and no other field is set.
        /// </summary>
        public static NngModuleInfo HTModuleToNngModuleInfo(HTModule htm)
        {
            NngModuleInfo ret = new NngModuleInfo();
            if (htm == null)
            {
                ret.IsOK = false;
                ret.Msg = "Module Error";
                return ret;
            }
            ret.Id = htm.Id;
            ret.PortName = htm.CommParams.Dispatcher.Client.Name;
            ret.IsOnline = htm.IsOnline;
            ret.Name = htm.Name;
            ret.SN = htm.SN;
            // Both calibration flags are true only for humidity channels; every other signal
            // reports neither kind of calibration.
            ret.IsUserCalibrationSupport = htm.Channel.Signal == SignalCategory.Humidity;
            ret.IsFactoryCalibrationSupport = htm.Channel.Signal == SignalCategory.Humidity;
            ret.MType = htm.Channel.Signal;
            ret.Channel = new ZALVOTRA.NngComm.BusinessModel.Module.ModuleChannel();
            ret.Channel.selectIndex = htm.Channel.SelectedFunctionalIndex;
            ret.Channel.ModuleParameters = new NngModuleParameters();
            NngStability stability = new NngStability();
            // The stored stability value is converted from %RH or °C into the selected item's own
            // range unit. If the item is neither a humidity nor a temperature item, sv keeps its
            // starting value of 1.
            StabilityConfig sc = htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetStabilityConfig();
            double sv = 1;
            if (htm.Channel.SelectedFunctionalItem is HumidityFunctionalItem hfi)
            {
                sv = Unit.Convert(sc.StabilityValue, HumidityUnit.RH, hfi.Range.Unit);
            }
            else if (htm.Channel.SelectedFunctionalItem is TemperatureFunctionalItem tfi)
            {
                sv = Unit.Convert(sc.StabilityValue, TemperatureUnit.C, tfi.Range.Unit);
            }
            stability.Enable = sc.Enable;
            stability.IsStabilityValueInPercent = sc.IsStabilityValueInPercent;
            // The percent value is raised to a floor of 0.005; for example, a stored 0.001 is sent
            // as 0.005, and 0.2 is sent unchanged.
            stability.StabilityValueInPercent = sc.StabilityValueInPercent<0.005? 0.005: sc.StabilityValueInPercent;
            double urv = htm.Channel.SelectedFunctionalItem.URV;
            double lrv = htm.Channel.SelectedFunctionalItem.LRV;
            // totalRange is one percent of the span, and the minimum is 0.005 of that. Example:
            // LRV 0 and URV 100 give totalRange 1 and minStabilityValue 0.005. Abs keeps both
            // values positive when LRV is above URV.
            double totalRange = Math.Abs(urv - lrv) / 100;
            double minStabilityValue = 0.005 * totalRange;
            stability.StabilityValue = sv;
            // A value outside the band in either direction is reset to the minimum, not to the
            // nearer bound. With the 0..100 span, sv 2 becomes 0.005, sv 0.001 becomes 0.005, and
            // sv 0.5 stays 0.5.
            if (stability.StabilityValue > totalRange||stability.StabilityValue<minStabilityValue)
            {

                stability.StabilityValue= minStabilityValue;
            }
            // The unit name comes from the selected item's range, which matches the unit sv was
            // converted into above.
            stability.StabilityUnitName = htm.Channel.SelectedFunctionalItem.Range.Unit.Name;
            stability.StabilityTime = sc.StabilityTimeSeconds;
            ret.Channel.ModuleParameters.Stability = stability;
            NngFilter nngFilter = new NngFilter();
            FilterConfig fc = htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig();
            nngFilter.Enable = fc.Enable;
            // Only FirstOrderFilter maps across directly. Every other stored filter type is
            // reported as QuickFollowOnly.
            nngFilter.FilterType = fc.FilterType == FilterType.FirstOrderFilter ? NngFilterType.FirstOrderFilter : NngFilterType.QuickFollowOnly;
            nngFilter.FirstOrderFilterFactor = fc.FirstOrderFilterFactor;
            nngFilter.FilterTime = fc.FilterTimeSeconds;
            ret.Channel.ModuleParameters.Filter = nngFilter;
            NngTare nngTare = new NngTare();
            TareConfig tc = htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig();
            nngTare.Enable = tc.Enable;
            // Stays 0 for signals other than humidity and temperature, because neither conversion
            // branch runs for them.
            double tareValue = 0;
            if (htm.Channel.Signal == SignalCategory.Humidity)
            {
                // The stored tare is held in %RH and written through the out parameter in the
                // selected item's range unit; the temperature branch does the same from °C.
                HumidityUnit.RH.Convert(tc.TareValue, htm.Channel.SelectedFunctionalItem.Range.Unit, out tareValue);
            }
            else if (htm.Channel.Signal == SignalCategory.Temperature)
            {
                TemperatureUnit.C.Convert(tc.TareValue, htm.Channel.SelectedFunctionalItem.Range.Unit, out tareValue);
            }
            nngTare.TareValue = tareValue;
            nngTare.TareUnitId = htm.Channel.SelectedFunctionalItem.Range.Unit.Id;
            nngTare.TareUnitName = htm.Channel.SelectedFunctionalItem.Range.Unit.Name;
            ret.Channel.ModuleParameters.Tare = nngTare;
            NngHeightCorrection nngHeightCorrection = new NngHeightCorrection();
            var hc = htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
            nngHeightCorrection.Enable = hc.Enable;
            // Any units type other than Metric is reported as IsMetric false.
            nngHeightCorrection.IsMetric = hc.UnitsType == UnitsType.Metric;
            nngHeightCorrection.Height = hc.Height;
            nngHeightCorrection.Density = hc.Density;
            nngHeightCorrection.Gravity = hc.Gravity;
            nngHeightCorrection.Temperature = hc.TemperatureValue;
            ret.Channel.ModuleParameters.HeightCorrection = nngHeightCorrection;
            // Entries are added in the order the channel lists its functional items, so a position
            // in this list matches the same position in the source list.
            ret.Channel.FunctionalItems = new List<ModuleFunctionalItem>();
            foreach (IFunctionalItem item in htm.Channel.FunctionalItems)
            {
                ModuleFunctionalItem functionalItem = new ModuleFunctionalItem();
                // The entry is added before it is filled. It is a reference, so the assignments
                // below still show up in the list.
                ret.Channel.FunctionalItems.Add(functionalItem);
                functionalItem.Range = new NngModuleRange();
                functionalItem.Range.Decimals = item.Decimals;
                functionalItem.Range.Digits = item.Digits;
                functionalItem.Range.LRV = item.LRV;
                functionalItem.Range.URV = item.URV;
                // The Original and ChannelPUnit range fields get the same LRV and URV as the
                // current range, with no unit conversion applied.
                functionalItem.Range.OriginalLRV = item.LRV;
                functionalItem.Range.OriginalURV = item.URV;
                functionalItem.Range.OriginalLRV_ChannelPUnit = item.LRV;
                functionalItem.Range.OriginalURV_ChannelPUnit= item.URV;
                functionalItem.Range.OriginalRangeText = item.RangeText;
                // Unit text, id and name come from the item's PV variable rather than from the
                // item's Range.
                functionalItem.Range.OriginalUnitText = item.VarMgr.Ref.PV.UnitText;
                functionalItem.Range.RangeText = item.RangeText;
                functionalItem.Range.RangeTextWithoutUnit = item.RangeTextWithoutUnit;
                functionalItem.Range.UnitId = item.VarMgr.Ref.PV.Unit.Id;
                functionalItem.Range.UnitText = item.VarMgr.Ref.PV.UnitText;
                functionalItem.Range.Unit = item.VarMgr.Ref.PV.Unit.Name;
                functionalItem.Range.DigitsCollections = new List<int>();
                int min = item.Range.Option.DigitsMin;
                int max = item.Range.Option.DigitsMax;
                // Lists every allowed digit count from min to max inclusive. For example, min 4
                // and max 6 give [4, 5, 6], and min greater than max leaves the list empty.
                for (int i = min; i <= max; i++)
                {
                    functionalItem.Range.DigitsCollections.Add(i);
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies a requested stability setting to the selected pressure item. When the request
        /// enables stability, every field is overwritten. When it disables stability, only Enable
        /// is cleared and the previous type, value and time stay saved.
        /// </summary>
        private static void SetTempStability(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetStability nngSetStability = msg.GetNngModel<NngSetStability>();
                string mId = nngSetStability.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                // If several services share the Id, the first match is used.
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    // The return runs inside try, so the finally block still sends the "Module Id
                    // Error" reply.
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                // The category check comes before this cast. A pressure-category module of another
                // class would throw InvalidCastException, and the catch would report it in Msg.
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                StabilityConfig sc = pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.GetStabilityConfig();
                if (nngSetStability.Stability.Enable)
                {
                    sc.StabilityType = StabilityType.Setup;
                    sc.IsStabilityValueInPercent = nngSetStability.Stability.IsStabilityValueInPercent;
                    sc.StabilityValueInPercent = nngSetStability.Stability.StabilityValueInPercent;
                    // The requested value arrives in the channel's current pressure unit and is
                    // stored in kPa with a kPa unit tag. For example, 0.1 MPa is stored as 100
                    // kPa.
                    sc.StabilityValue = Unit.Convert(nngSetStability.Stability.StabilityValue, pm.Channel.PUnit, PressureUnit.kPa);
                    sc.StabilityUnit = PressureUnit.kPa;
                    sc.StabilityTimeSeconds = nngSetStability.Stability.StabilityTime;
                }
                sc.Enable = nngSetStability.Stability.Enable;
                // The channel range is passed along with the config when it is written back.
                pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(sc, pm.Channel.Range);
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Restores the stability setting saved in user config, looked up by module Name for inner
        /// modules or by SN otherwise, together with the selected item's inner range text. Of the
        /// decoded model, only its Id is read.
        /// </summary>
        private static void RestStablilityConfig(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetStability nngSetStability = msg.GetNngModel<NngSetStability>();
                string mId = nngSetStability.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                // The saved config replaces the current one whole; nothing from the request is
                // merged into it.
                pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(UserConfigManager.GetStabilityConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()), pm.Channel.Range);
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Applies a requested filter setting. As with stability, disabling only clears Enable and
        /// keeps the earlier filter parameters.
        /// </summary>
        private static void SetTempFilter(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetFilter nngSetFilter = msg.GetNngModel<NngSetFilter>();
                string mId = nngSetFilter.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                FilterConfig fc = pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.GetFilterConfig();
                if (nngSetFilter.Filter.Enable)
                {
                    // Any requested type other than FirstOrderFilter is stored as QuickFollowOnly.
                    fc.FilterType = nngSetFilter.Filter.FilterType == NngFilterType.FirstOrderFilter ? FilterType.FirstOrderFilter : FilterType.QuickFollowOnly;
                    // MaxDelta is taken from the item's own quick-follow delta in kPa, not from
                    // the request, and is tagged with a kPa unit.
                    fc.MaxDelta = pm.Channel.SelectedPressureFunctionalItem.FilterQuickFollowDelta_kPa;
                    fc.MaxDeltaUnit = PressureUnit.kPa;
                    fc.FirstOrderFilterFactor = nngSetFilter.Filter.FirstOrderFilterFactor;
                    fc.FilterTimeSeconds = nngSetFilter.Filter.FilterTime;
                }
                fc.Enable = nngSetFilter.Filter.Enable;
                pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetFilterConfig(fc);
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Replaces the current filter config with the one saved under the same Name-or-SN and
        /// inner-range key that the stability reset uses.
        /// </summary>
        private static void RestFilterConfig(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetFilter nngSetFilter = msg.GetNngModel<NngSetFilter>();
                string mId = nngSetFilter.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetFilterConfig(UserConfigManager.GetFilterConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText()));
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Passes the requested rate to the selected pressure item. The boolean that SetReadingRate
        /// returns becomes the reply's IsOK.
        /// </summary>
        public static void SetTempReadingRate(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetReadingRate nngSetReadingRate = msg.GetNngModel<NngSetReadingRate>();
                string mId = nngSetReadingRate.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                repmsg.IsOK = pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, nngSetReadingRate.ReadRate);
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Restores the reading rate from the saved pressure-module config, keyed by Name or SN and
        /// the selected item's trimmed inner range text.
        /// </summary>
        private static void ResetReadingRateConfig(NngCommMsg msg)
        {
            NngReplyMsg repmsg = new NngReplyMsg();
            try
            {
                NngSetReadingRate nngSetReadingRate = msg.GetNngModel<NngSetReadingRate>();
                string mId = nngSetReadingRate.Id;
                var services = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                var service = services.FirstOrDefault(o => o.Module.Id == mId);
                if (service == null)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Id Error";
                    return;
                }
                if (service.Module.ModuleCategory != ModuleCategory.Pressure)
                {
                    repmsg.IsOK = false;
                    repmsg.Msg = "Module Category Error";
                    return;
                }
                TelveriaPressureModule pm = (TelveriaPressureModule)service.Module;
                PressureModuleConfig pc = UserConfigManager.GetPressureModuleConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.SelectedPressureFunctionalItem.InnerRange.ToString().Trim());
                // A saved config whose Unit is Unit.Empty counts as having no saved rate, so the
                // rate falls back to 5.
                if (pc.Unit != Unit.Empty)
                {
                    pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, pc.ReadingRate);
                }
                else
                {
                    pm.Channel.SelectedPressureFunctionalItem.SetReadingRate(1, 5);
                }
            }
            catch (Exception ex)
            {
                repmsg.IsOK = false;
                repmsg.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngReplyMsg>(msg.GetMethodName(), repmsg, SerializeType.Json);
            }
        }

        /// <summary>
        /// Collects the atmospheric-reference choices: live modules that can serve as the
        /// reference, a possible offline entry for a saved module choice, then the Fixed and
        /// Standard entries.
        /// </summary>
        private static void GetATMSettingList(NngCommMsg msg) 
        {
            NngATMSettingList list = new NngATMSettingList();
            ServiceConfig sc = UserConfigManager.GetServiceConfig();
            try
            {
                var services = ModuleManager.Instance.GetServices();
                if (services != null) 
                {
                    foreach (var service in services) 
                    {
                        // Only pressure modules flagged as available for this role are listed.
                        // They are marked online, and Checked mirrors whether the module is
                        // currently the system reference.
                        if (service.Module is TelveriaPressureModule ap && ap.IsAvailableAsATM)
                        {
                            list.List.Add(new NngATMSetting() { Id= ap.Id, ChannelId = ap.Name, Checked = ap.AsSystemATM , SettingType = NngATMSettingType.Module,Range=ap.Channel.SelectedPressureFunctionalItem.InnerRange.ToString(), ModuleSN = ap.SN, FixedValue = 0, FixedValueUnit ="KPa",IsOnline=true});
                        }
                    }
                }
                // If the saved mode is Module but no live entry is checked, an offline entry is
                // added from the saved module details. This keeps the saved selection visible and
                // checked. Its value is converted from the stored kPa into the saved pressure
                // unit.
                if (sc.ATMSettingMode == ATMSettingType.Module&&!list.List.Exists(o=>o.Checked))
                {                  
                    list.List.Add(new NngATMSetting() { Id = sc.ATMModuleId, ChannelId = sc.ATMModuleCh, Checked = true, SettingType = NngATMSettingType.Module, Range = sc.ATMModuleRangeText, ModuleSN = sc.ATMModuleSN, FixedValue = PressureUnit.ConvertFromKPa(sc.ATMModulePressure_KPa, sc.ATMModulePressureUnit), FixedValueUnit = "KPa", IsOnline = false });
                }
                // The Fixed and Standard entries, in the types and modes SetATMSetting takes and
                // saves, are always appended after the module entries, so the list is never empty
                // on success.
                list.List.Add(new NngATMSetting() { SettingType = NngATMSettingType.Fixed, Id = string.Empty, Checked = sc.ATMSettingMode == ATMSettingType.Fixed, FixedValue = sc.ATMFixedValue_kPa , FixedValueUnit = "KPa", IsOnline = true });
                list.List.Add(new NngATMSetting() { SettingType = NngATMSettingType.Standard, Id = string.Empty, Checked = sc.ATMSettingMode == ATMSettingType.Standard, FixedValue = 0, FixedValueUnit = "KPa",IsOnline=true });
                // Guarantees exactly one checked entry when nothing else is selected: the Standard
                // entry is checked as the fallback.
                if (list.List.FirstOrDefault(o => o.Checked) == null)
                {
                    //都没有，就把Standard打开
                    NngATMSetting nngATMSetting = list.List.FirstOrDefault(o => o.SettingType == NngATMSettingType.Standard);
                    if (nngATMSetting != null) 
                    {
                        nngATMSetting.Checked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any entries added before the exception stay in the list and are sent along with
                // IsOK false.
                list.IsOK = false;
                list.Msg = ex.Message;
            }
            finally
            {
                // The list, not an NngReplyMsg, is the reply body for this method.
                NngService.Entity.RepSend<NngATMSettingList>(msg.GetMethodName(), list, SerializeType.Json);
            }
        }


    }
}
