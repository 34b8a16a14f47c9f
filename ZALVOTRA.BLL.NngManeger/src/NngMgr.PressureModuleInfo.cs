/*
 * Connects the messaging layer's module settings to pressure and humidity/temperature modules in
 * both directions. SetTare and SetHeightCorrection take an incoming request and write it into the
 * live functional items' config helpers, then persist it through UserConfigManager. The Save*
 * helpers copy the current state of a module or item back into the stored user config.
 * PressureModuleToNngModuleInfo goes the other way and flattens a pressure module into an
 * NngModuleInfo for the client. Pressure modules are stored under Name when they are inner modules
 * and under SN otherwise, and entries are keyed further by range text and category.
 */
using System;
using System.Collections.Generic;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.Humidity;
using Obdalio.Business.Pressure;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Temperature;
using Obdalio.Business.THModule;
using Obdalio.Core;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.NngComm.BusinessModel.Module;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Returns true when the module is a pressure or HT module and the tare was applied, and
        /// false for any other category, in which case nothing is changed. The request's Enable
        /// flag is always copied. The value and unit are replaced only when the request enables
        /// tare, so disabling keeps the last stored tare value.
        /// </summary>
        static bool SetTare(IModule module, NngTare nngTare)
        {
            if (module.ModuleCategory == ModuleCategory.Pressure)
            {
                TelveriaPressureModule pm = module as TelveriaPressureModule;
                var tareConfig = pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.GetTareConfig();
                if (nngTare.Enable)
                {
                    // The stored tare is kept in kPa; the request value is read as being in the
                    // channel's current pressure unit and converted.
                    tareConfig.TareValue = PressureUnit.ConverttoKPa(nngTare.TareValue, pm.Channel.PUnit);
                    tareConfig.Unit = PressureUnit.kPa;
                }
                tareConfig.Enable = nngTare.Enable;

                // With auto range on, the one tare config built from the selected item is pushed
                // to every pressure functional item. Each range is persisted under its own inner
                // range text, so all ranges share the same tare.
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var item in pm.Channel.FunctionalItems)
                    {
                        if (item is PressureFunctionalItem pfun)
                        {
                            // Statistics are reset before the new tare takes effect.
                            pfun.Statistics?.Reset();
                            pfun.FuncMgr.configHelper.SetTareConfig(tareConfig);

                            UserConfigManager.SetTareConfig(pm.IsInnerModule ? pm.Name : pm.SN, pfun.InnerRange.RangeText, pm.ModuleCategory.ToString(), tareConfig);
                        }
                    }
                }
                else
                {
                    // Without auto range, only the selected item receives the tare and only its
                    // range is persisted.
                    pm.Channel.SelectedPressureFunctionalItem.Statistics?.Reset();
                    pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetTareConfig(tareConfig);

                    UserConfigManager.SetTareConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText(), pm.ModuleCategory.ToString(), tareConfig);
                }
                return true;
            }
            else if (module.ModuleCategory == ModuleCategory.HT)
            {
                var htm = module as HTModule;
                var tareConfig = htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig();
                if (nngTare.Enable)
                {
                    // Humidity tare is stored as given in %RH. Temperature tare is converted from
                    // the selected range's unit to °C. For any other signal only Enable changes.
                    if (htm.Channel.Signal == SignalCategory.Humd)
                    {
                        tareConfig.TareValue = nngTare.TareValue;
                        tareConfig.Unit = HumidityUnit.RH;
                    }
                    else if (htm.Channel.Signal == SignalCategory.Temp)
                    {
                        tareConfig.TareValue = Unit.Convert(nngTare.TareValue, htm.Channel.SelectedFunctionalItem.Range.Unit, TemperatureUnit.C);
                        tareConfig.Unit = TemperatureUnit.C;
                    }
                }
                tareConfig.Enable = nngTare.Enable;
                // The statistics reset depends on whether the selected item is a humidity or a
                // temperature item; any other item type skips the reset.
                if (htm.Channel.SelectedFunctionalItem is HumidityFunctionalItem humidity)
                {
                    humidity.Statistics?.Reset();
                }
                else if (htm.Channel.SelectedFunctionalItem is TemperatureFunctionalItem temperature)
                {
                    temperature.Statistics?.Reset();
                }
                htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetTareConfig(tareConfig);

                // HT modules are always keyed by SN, unlike pressure modules, which use Name for
                // inner modules.
                UserConfigManager.SetTareConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText(), htm.ModuleCategory.ToString(), tareConfig);

                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Works like SetTare but for height correction, and only for pressure modules; any other
        /// category returns false with nothing changed. Unlike SetTare, it resets no statistics.
        /// Density, gravity, unit system, height and temperature are overwritten only when the
        /// request enables correction.
        /// </summary>
        static bool SetHeightCorrection(IModule module,NngHeightCorrection nngHeightCorrection)
        {
            if (module.ModuleCategory == ModuleCategory.Pressure)
            {
                TelveriaPressureModule pm = module as TelveriaPressureModule;
                var userConfig = UserConfigManager.GetPersonalizationConfig();
                var heightCorrectionConfig = pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
                if (nngHeightCorrection.Enable)
                {
                    heightCorrectionConfig.Density = nngHeightCorrection.Density;
                    heightCorrectionConfig.Gravity = nngHeightCorrection.Gravity;
                    heightCorrectionConfig.UnitsType = nngHeightCorrection.IsMetric ? UnitsType.Metric :  UnitsType.SAE;
                    heightCorrectionConfig.Height = nngHeightCorrection.Height;
                    // The request temperature is read in the user's personalization temperature
                    // unit and stored in °C. For example, 77 °F with an °F preference is stored as
                    // 25 °C.
                    heightCorrectionConfig.TemperatureValue = Units.Convert(nngHeightCorrection.Temperature, userConfig.TUnit, TemperatureUnit.C);
                    heightCorrectionConfig.TemperatureUnit = TemperatureUnit.C;
                }
                heightCorrectionConfig.Enable = nngHeightCorrection.Enable;

                // As with tare, auto range spreads the same config to every pressure range and
                // persists each range; otherwise only the selected range is updated.
                if (pm.Channel.IsAutoRangeEnabled)
                {
                    foreach (var item in pm.Channel.FunctionalItems)
                    {
                        if (item is PressureFunctionalItem pfun)
                        {
                            pfun.FuncMgr.configHelper.SetHeightCorrectionConfig(heightCorrectionConfig, true);
                            UserConfigManager.SetHeightCorrectionConfig(pm.IsInnerModule ? pm.Name : pm.SN, pfun.InnerRange.RangeText, pm.ModuleCategory.ToString(), heightCorrectionConfig);
                        }
                    }
                }
                else
                {
                    pm.Channel.SelectedPressureFunctionalItem.FuncMgr.configHelper.SetHeightCorrectionConfig(heightCorrectionConfig, true);
                    UserConfigManager.SetHeightCorrectionConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.Channel.GetSelectFunctionItemInnerRangeText(), pm.ModuleCategory.ToString(), heightCorrectionConfig);
                }
                return true;
            }
            else
            {
                return false;
            }
        }





        /// <summary>
        /// Read-modify-write of one range's stored config: it loads the existing entry, overwrites
        /// pressure type, unit, resolution (range digits) and the reading rate's second element,
        /// and saves it back. Any other fields in the stored entry are kept. The range key is
        /// trimmed on both the read and the write, so both use the same key.
        /// </summary>
        static void SavePressureModuleConfig(TelveriaPressureModule pModule, PressureFunctionalItem funItem)
        {
            var pressureModuleConfig = UserConfigManager.GetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, funItem.InnerRange.RangeText.Trim());
            pressureModuleConfig.PressureType = funItem.PType;
            pressureModuleConfig.Unit = funItem.PUnit;
            pressureModuleConfig.Resolution = funItem.PRange.Digits;
            pressureModuleConfig.ReadingRate = funItem.ReadingRate.Item2;
            UserConfigManager.SetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, funItem.InnerRange.RangeText.Trim(), pModule.ModuleCategory.ToString(), pressureModuleConfig);
        }


        /// <summary>
        /// Same as the overload above, but the range and values come from the channel's currently
        /// selected functional item.
        /// </summary>
        static void SavePressureModuleConfig(TelveriaPressureModule pModule)
        {
            var pressureModuleConfig = UserConfigManager.GetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, pModule.Channel.GetSelectFunctionItemInnerRangeText().Trim());
            pressureModuleConfig.PressureType = pModule.Channel.SelectedPressureFunctionalItem.PType;
            pressureModuleConfig.Unit = pModule.Channel.SelectedPressureFunctionalItem.PUnit;
            pressureModuleConfig.Resolution = pModule.Channel.SelectedPressureFunctionalItem.PRange.Digits;
            pressureModuleConfig.ReadingRate = pModule.Channel.SelectedPressureFunctionalItem.ReadingRate.Item2;
            UserConfigManager.SetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, pModule.Channel.GetSelectFunctionItemInnerRangeText().Trim(), pModule.ModuleCategory.ToString(), pressureModuleConfig);
        }

        /// <summary>
        /// Finds the owning module through the item's channel. It does nothing when the item, its
        /// channel or module is null, or when the module is not a TelveriaPressureModule.
        /// </summary>
        static void SavePressureModuleConfig(PressureFunctionalItem item)
        {
            if (item?.Channel?.Module is TelveriaPressureModule pModule && item != null)
            {
                var pressureModuleConfig = UserConfigManager.GetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, item.InnerRange.RangeText.Trim());
                pressureModuleConfig.PressureType = item.PType;
                pressureModuleConfig.Unit = item.PUnit;
                pressureModuleConfig.Resolution = item.PRange.Digits;
                pressureModuleConfig.ReadingRate = item.ReadingRate.Item2;
                UserConfigManager.SetPressureModuleConfig(pModule.IsInnerModule ? pModule.Name : pModule.SN, item.InnerRange.RangeText.Trim(), pModule.ModuleCategory.ToString(), pressureModuleConfig);
            }
        }

        /// <summary>
        /// Persists only the resolution of the selected humidity/temperature range. The lookup also
        /// passes the channel's signal, so humidity and temperature entries are kept apart.
        /// </summary>
        private static void SaveHTModuleConfig(HTModule htm)
        {
            var htconfig = UserConfigManager.GetHTModuleConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText().Trim(), htm.Channel.Signal);
            htconfig.Resolution = htm.Channel.SelectedFunctionalItem.Range.Digits;
            UserConfigManager.SetHTModuleConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText().Trim(), htm.ModuleCategory.ToString(), htconfig);
        }


        /// <summary>
        /// Builds a client-facing snapshot of a pressure module. A null module gives an info object
        /// with IsOK false and an error message and nothing else filled in. Otherwise it fills
        /// identity and state, the union range, the selected item's stability, filter, tare and
        /// height-correction settings, and one entry per functional item.
        /// </summary>
        public static NngModuleInfo PressureModuleToNngModuleInfo(TelveriaPressureModule pm)
        {
            NngModuleInfo info = new NngModuleInfo();
            if (pm == null)
            {
                info.IsOK = false;
                info.Msg = "Module Error";
                return info;
            }
            info.Id = pm.Id;
            info.PortName = pm.CommParams.Dispatcher.Client.Name;
            info.IsOnline = pm.IsOnline;
            info.Name = pm.Name;
            info.SN = pm.SN;
            info.AsSystemATM = pm.AsSystemATM;
            info.IsUserCalibrationSupport = pm.Feature.IsUserCalibrationSupport;
            info.IsFactoryCalibrationSupport = pm.Feature.IsFactoryCalibrationSupport;
            info.MType = pm.Channel.Signal;
            info.Channel = new ModuleChannel();
            // The index of the selected functional item is passed on so the client can match it
            // against the FunctionalItems list built below.
            info.Channel.selectIndex = pm.Channel.SelectedFunctionalIndex;
            info.Channel.ModuleParameters = new NngModuleParameters();

            info.IsMultiRange = pm.Channel.IsMultirange;
            info.Channel.ModuleParameters.ReadRate = pm.Channel.SelectedPressureFunctionalItem.ReadingRate.Item2;

            {
                // The union range keeps LRV/URV in its own unit and also gives both limits
                // converted into the channel's current pressure unit.
                info.Channel.UnionRange = new NngModuleRange
                {
                    RangeText = pm.Channel.UnionRange.RangeText,
                    RangeTextWithoutUnit = pm.Channel.UnionRange.RangeTextWithoutUnit,
                    OriginalLRV_ChannelPUnit = Units.Convert(pm.Channel.UnionRange.LRV, pm.Channel.UnionRange.Unit, pm.Channel.PUnit),
                    OriginalURV_ChannelPUnit = Units.Convert(pm.Channel.UnionRange.URV, pm.Channel.UnionRange.Unit, pm.Channel.PUnit),
                    OriginalRangeText = pm.Channel.UnionRange.RangeText,
                    LRV = pm.Channel.UnionRange.LRV,
                    URV = pm.Channel.UnionRange.URV,
                    UnitText = pm.Channel.UnionRange.Unit.Name,
                    UnitId = pm.Channel.UnionRange.Unit.Id
                };


                NngStability stability = new NngStability();

                var sconfig = pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetStabilityConfig();
                stability.Enable = sconfig.Enable;
                stability.IsStabilityValueInPercent = sconfig.IsStabilityValueInPercent;
                // Percent stability values below 0.005 are raised to 0.005 for display; the stored
                // config is not changed here.
                stability.StabilityValueInPercent = sconfig.StabilityValueInPercent < 0.005 ? 0.005 : sconfig.StabilityValueInPercent;
                double min = 0.005;
                var url = pm.Channel.SelectedPressureFunctionalItem.Range.URV;
                var lrl = pm.Channel.SelectedPressureFunctionalItem.Range.LRV;
                // fullscale is 1% of the selected range span, and valInKpa is 0.005 of that,
                // rounded to five decimals. For a 0 to 200 range: fullscale = 2 and valInKpa =
                // 0.01.
                double fullscale = Math.Abs(url - lrl) / 100;
                double valInKpa = Math.Round(min * fullscale, 5);
                // Stability is stored in kPa and converted to the channel unit before the bounds
                // check.
                stability.StabilityValue = Unit.Convert(sconfig.StabilityValue, PressureUnit.kPa, pm.Channel.PUnit);

                // Out-of-band values are replaced by the lower bound. With the 0 to 200 example, 5
                // or 0.001 both become 0.01, while 1.5 is kept.
                if (stability.StabilityValue > fullscale || stability.StabilityValue < valInKpa)
                {
                    stability.StabilityValue = valInKpa;
                }
                stability.StabilityUnitName = pm.Channel.PUnit.Name;
                stability.StabilityTime = sconfig.StabilityTimeSeconds;
                info.Channel.ModuleParameters.Stability = stability;

                NngFilter nngFilter = new NngFilter();

                var fconfig = pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig();
                nngFilter.Enable = fconfig.Enable;
                // Any filter type other than TimeBased is reported as FirstOrder.
                nngFilter.FilterType = fconfig.FilterType == FilterType.TimeBased ? NngFilterType.TimeBased : NngFilterType.FirstOrder;
                nngFilter.FirstOrderFilterFactor = fconfig.FirstOrderFilterFactor;
                nngFilter.FilterTime = fconfig.FilterTimeSeconds;
                info.Channel.ModuleParameters.Filter = nngFilter;

                NngTare nngTare = new NngTare();

                var tconfig = pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig();
                nngTare.Enable = tconfig.Enable;
                // The tare is stored in kPa and converted back into the selected item's pressure
                // unit, which reverses the conversion done in SetTare.
                nngTare.TareValue = PressureUnit.ConvertFromKPa(tconfig.TareValue, pm.Channel.SelectedPressureFunctionalItem.PUnit);
                nngTare.TareUnitId = pm.Channel.SelectedPressureFunctionalItem.PRange.Unit.Id;
                nngTare.TareUnitName = pm.Channel.SelectedPressureFunctionalItem.PRange.Unit.Name;
                info.Channel.ModuleParameters.Tare = nngTare;

                NngHeightCorrection nngHeightCorrection = new NngHeightCorrection();

                var hconfig = pm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
                nngHeightCorrection.Enable = hconfig.Enable;
                nngHeightCorrection.IsMetric = hconfig.UnitsType == UnitsType.Metric;
                nngHeightCorrection.Height = hconfig.Height;
                nngHeightCorrection.Density = hconfig.Density;
                nngHeightCorrection.Gravity = hconfig.Gravity;
                var userConfig = UserConfigManager.GetPersonalizationConfig();
                nngHeightCorrection.Temperature = Units.Convert(hconfig.TemperatureValue, TemperatureUnit.C, userConfig.TUnit);//需要从传感器单位转到客户端config;
                nngHeightCorrection.TemperatureUnitText = userConfig.TUnit.Name;
                // The allowed temperature band, -10 to 50 °C, is expressed in the user's
                // temperature unit, for example 14 to 122 in °F.
                nngHeightCorrection.TemperatureLow = Unit.Convert(-10f, TemperatureUnit.C, userConfig.TUnit);
                nngHeightCorrection.TemperatureHigh = Unit.Convert(50f, TemperatureUnit.C, userConfig.TUnit);

                info.Channel.ModuleParameters.HeightCorrection = nngHeightCorrection;
            }

            var serviceConfig = UserConfigManager.GetServiceConfig();
            info.Channel.FunctionalItems = new List<ModuleFunctionalItem>();

            // Each item is treated as a PressureFunctionalItem. The entry is added to the list
            // first and filled in afterwards; because it is a reference, the list sees every later
            // assignment.
            foreach (var item in pm.Channel.FunctionalItems)
            {
                ModuleFunctionalItem fun = new ModuleFunctionalItem();
                string rangeText = string.Empty;
                string unitText = (item as PressureFunctionalItem).InnerRange.Unit.Name;
                // When full names are on, the original range text is rebuilt from the unitless
                // text plus the unit's full name; otherwise the inner range's own text with its
                // short unit is used.
                if (serviceConfig.IsPressureTypeDisplayFullName)
                {
                    rangeText = (item as PressureFunctionalItem).InnerRange.RangeTextWithoutUnit + " " + unitText;
                }
                else
                {
                    rangeText = (item as PressureFunctionalItem).InnerRange.RangeText;
                }
                info.Channel.FunctionalItems.Add(fun);
                fun.Range = new NngModuleRange();

                fun.Range.Decimals = item.Decimals;
                fun.Range.Digits = item.Digits;
                fun.Range.LRV = item.LRV;
                fun.Range.URV = item.URV;

                // The Original* fields describe the item's inner range in its own unit, and the
                // _ChannelPUnit copies convert those limits to the channel unit. Range, LRV and
                // URV come from the item's current display values instead.
                fun.Range.OriginalLRV = (item as PressureFunctionalItem).InnerRange.LRV;
                fun.Range.OriginalLRV_ChannelPUnit = Unit.Convert(fun.Range.OriginalLRV, (item as PressureFunctionalItem).InnerRange.Unit, pm.Channel.PUnit);
                fun.Range.OriginalURV = (item as PressureFunctionalItem).InnerRange.URV;
                fun.Range.OriginalURV_ChannelPUnit = Unit.Convert(fun.Range.OriginalURV, (item as PressureFunctionalItem).InnerRange.Unit, pm.Channel.PUnit);
                fun.Range.OriginalRangeText = rangeText;
                fun.Range.OriginalUnitText = unitText;
                fun.Range.UnitId = item.VarMgr.Ref.PV.Unit.Id;
                // The display unit follows the same full-name switch, using the PV's full unit
                // name or its short unit text.
                fun.Range.UnitText = serviceConfig.IsPressureTypeDisplayFullName ? item.VarMgr.Ref.PV.Unit.Name : item.VarMgr.Ref.PV.UnitText;
                fun.Range.Unit = item.VarMgr.Ref.PV.Unit.Name;
                fun.Range.RangeText = item.Range.RangeTextWithoutUnit + " " + fun.Range.UnitText;
                // The pressure type is mapped by member name, so NngPressureType needs a member
                // with the same name as each PType value. If none matches, Enum.Parse throws an
                // ArgumentException.
                fun.Range.PType = Enum.Parse<NngPressureType>((item as PressureFunctionalItem).PType.ToString());
                fun.Range.RangeTextWithoutUnit = item.RangeTextWithoutUnit;

                fun.Range.DigitsCollections = new List<int>();

                // The selectable resolutions are every integer from DigitsMin to DigitsMax
                // inclusive. For example, 3 and 6 give [3, 4, 5, 6], and the list stays empty when
                // the minimum is greater than the maximum.
                int dmin = item.Range.Option.DigitsMin;
                int dmax = item.Range.Option.DigitsMax;

                for (int i = dmin; i <= dmax; i++)
                {
                    fun.Range.DigitsCollections.Add(i);
                }

            }
            return info;
        }
    }
}
