/*
 * Builds live-reading snapshots (NngLiveData) for temperature/humidity modules and for the virtual
 * pressure module, and runs the background loop that publishes them. PubSendLiveData first makes
 * sure ModuleManager.Instance.VirtualPressureModule exists by calling IntialVirtualChannel. It
 * then repeatedly asks ModuleManager for services, turns each PM or HTM service into a snapshot
 * and appends the virtual channel's data. It merges these into six fixed named slots, switches the
 * over-range alarm, and sends the slots as JSON on the LiveData topic. UpdateVirtualChannelRange
 * later replaces the virtual module's single range and stores the new bounds, working on the
 * module that IntialVirtualChannel created.
 */
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.Moduel;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Business.THModule;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Obdalio.Business.PressureModule.Configisiton;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using System.Threading;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Copies the selected functional item's process value into a new snapshot. For humidity or
        /// temperature signals it also adds statistics entries. Each entry's IsCheck flag comes
        /// from the module's saved auxiliary-info list.
        /// </summary>
        public static NngLiveData GetHTMLiveData(HTMDirectConnectionService service)
        {
            NngLiveData liveData = new NngLiveData();
            liveData.Id = service.HTModule.Id;
            liveData.Name = service.HTModule.Name;
            liveData.IsOnline = service.HTModule.IsOnline;
            liveData.PortName = service.HTModule.CommParams.Dispatcher.Client.Name;
            liveData.Value = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value;
            // The filter process function's target value is reported as the calibration value. NaN
            // marks a channel with no Filter function, whereas GetVirtualLiveData falls back to 0
            // for its FilterValue.
            liveData.CalibrationValue = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.Value ?? double.NaN;
            liveData.ValueText = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.ValueText;
            liveData.Decimals = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Decimals;
            liveData.Digits = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Digits;
            liveData.UnitID =  service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Id;
            liveData.UnitName = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Name;
            liveData.UnitText = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText;
            liveData.RangeText = service.HTModule.Channel.SelectedFunctionalItem.RangeText;
            liveData.IsStabled = (service.HTModule.Channel.SelectedFunctionalItem as Obdalio.Business.BaseFunctionalItem).IsStabled;
            // Unkown (-1) is outside the pressure type values. It marks this channel as having no
            // pressure type.
            liveData.PType = NngPressureType.Unkown;
            liveData.EnableZero = false;

            // MaxDigits is passed to every statistics ToString below, together with the PV's
            // Digits and Decimals, so extra values are formatted the same way as the main reading.
            int maxDigits = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.MaxDigits;

            // The saved config is looked up by serial number, inner range text and signal, so each
            // range of each signal keeps its own ticked set. Its AuxiliaryInfo holds
            // ExtendInfoType names, which are compared against the enum's ToString text.
            HTModuleConfig htModuleConfig = UserConfigManager.GetHTModuleConfig(service.HTModule.SN, service.HTModule.Channel.GetSelectFunctionItemInnerRangeText(),service.HTModule.Channel.Signal);

            liveData.NngExtendInfos = new List<NngExtendInfo>();

            // Only humidity and temperature items expose Statistics here. For any other signal it
            // stays null, and NngExtendInfos is left as an empty list rather than null.
            Statistics? statistics = null;
            if (service.HTModule.Channel.Signal == (SignalCategory)HTSignalCategory.Humidity)
            {
                statistics = (service.HTModule.Channel.SelectedFunctionalItem as Obdalio.Business.Humidity.HumidityFunctionalItem)!.Statistics;
            }
            else if (service.HTModule.Channel.Signal == (SignalCategory)HTSignalCategory.Temperature)
            {
                statistics = (service.HTModule.Channel.SelectedFunctionalItem as Obdalio.Business.Temperature.TemperatureFunctionalItem)!.Statistics;
            }
            if (statistics != null)
            {
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                // Entries are added in the order MAX, RateInterval, MIN, Tare, AVG, then one
                // companion reading. A client that reads by position depends on this order.
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.MAX,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.MaxValue.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MAX.ToString())
                });
                // ChangeRate is held per second (RateUnit._1_s) and converted to the user's
                // preferred rate unit. The label joins the PV unit text with the rate unit name
                // after every "1" is removed. For example, "%RH" with a name such as "/1min" gives
                // "%RH/min".
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.RateInterval,
                    UnitId = personalizationConfig.RUnit.Id,
                    Unit = liveData.UnitText.Trim() + personalizationConfig.RUnit.Name.Replace("1", ""),
                    Value = Obdalio.Core.Units.Convert(statistics.ChangeRate, RateUnit._1_s, personalizationConfig.RUnit).ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.RateInterval.ToString())
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.MIN,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.MinValue.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MIN.ToString())
                });
                // The tare value is stored in the statistics' own unit, so it is converted to the
                // PV's current unit to match the other entries.
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.Tare,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = Obdalio.Core.Unit.Convert(statistics.TareValue, statistics.Unit, service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit).ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Tare.ToString())
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.AVG,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.Average.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.AVG.ToString())
                });

                // The companion entry depends on the signal. A humidity channel gets a temperature
                // converted to the user's temperature unit and formatted with the item's Decimals.
                // A temperature channel gets a humidity entry labelled RH. Both read the TV
                // variable.
                if (service.HTModule.Channel.Signal == (SignalCategory)HTSignalCategory.Humidity)
                {
                    liveData.NngExtendInfos.Add(new NngExtendInfo
                    {
                        Tag = ExtendInfoType.Temperature,
                        UnitId = personalizationConfig.TUnit.Id,
                        Unit = personalizationConfig.TUnit.Name,
                        Value = Obdalio.Core.Units.Convert(service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.TV.Value, service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.TV.Unit, personalizationConfig.TUnit).ToString(service.HTModule.Channel.SelectedFunctionalItem.Decimals, true),
                        IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Temperature.ToString())
                    });
                }
                else if (service.HTModule.Channel.Signal == (SignalCategory)HTSignalCategory.Temperature)
                {
                    liveData.NngExtendInfos.Add(new NngExtendInfo
                    {
                        Tag = ExtendInfoType.Humidity,
                        UnitId = HumidityUnit.RH.Id,
                        Unit = HumidityUnit.RH.Name,
                        Value = service.HTModule.Channel.SelectedFunctionalItem.VarMgr.Ref.TV.ValueText,
                        IsCheck = htModuleConfig.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Humidity.ToString())
                    });
                }
            }
            // MType is the raw channel signal, so HT snapshots report humidity or temperature
            // rather than a fixed module type.
            liveData.MType = service.HTModule.Channel.Signal;
            liveData.StabilityEnable = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetStabilityConfig().Enable;
            liveData.TareEnable = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig().Enable;
            liveData.HeightCorrectionEnable = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig().Enable;
            // HeightCorrectionValue and HeightCorrectionUnitText become null when the item has no
            // HeightCorrection process function.
            liveData.HeightCorrectionValue = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.GetCorrectionValue();
            liveData.HeightCorrectionUnitText =  service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.Unit.ToString();
            liveData.FilterEnable = service.HTModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig().Enable;

            // The channel list carries the selected index plus one entry per functional item, with
            // its range text and bounds. A client can show every range and mark the one in use.
            liveData.Channel.selectIndex = service.HTModule.Channel.SelectedFunctionalIndex;
            foreach (var item in service.HTModule.Channel.FunctionalItems)
            {
                LiveDataFuncitonItem functionItem = new LiveDataFuncitonItem();
                functionItem.RangeText = item.RangeText;
                functionItem.URV = item.Range.URV;
                functionItem.LRV = item.Range.LRV;

                liveData.Channel.FunctionItems.Add(functionItem);
            }
            return liveData;
        }

        /// <summary>
        /// Builds the snapshot for the virtual pressure module. IsOnline is set to true
        /// unconditionally. Unit and range labels follow the service config's full-name setting.
        /// </summary>
        public static NngLiveData GetVirtualLiveData(TelveriaPressureModule module)
        {
            NngLiveData liveData = new NngLiveData();
            ZALVOTRA.ConfigCenter.Config.ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
            ZALVOTRA.ConfigCenter.Config.ProductFeatureConfig productConfig = ConfigCenter.MfrConfigManager.GetProductFeatureConfig();
            liveData.Id = module.Id;
            liveData.Name = module.Name;
            liveData.IsOnline = true;
            liveData.PortName = module.CommParams.Dispatcher.Client.Name;
            liveData.Value = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value;
            liveData.ValueText = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.ValueText;
            // The `as` cast and null-conditional chain give 0 when the selected item is not a
            // BaseFunctionalItem, has no FuncMgr, or has no Filter function.
            liveData.FilterValue = (module.Channel.SelectedPressureFunctionalItem as Obdalio.Business.BaseFunctionalItem)?.FuncMgr?.GetProcessFunction<Filter>()?.TargetVar.Value ?? 0;
            liveData.Decimals = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Decimals;
            liveData.Digits = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Digits;
            liveData.UnitID = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Id;
            liveData.UnitName = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Name;
            // With IsPressureTypeDisplayFullName set, the unit's Name replaces the shorter
            // UnitText. The same choice feeds RangeText and every range entry below. For example,
            // a range text of "0~100" becomes "0~100 " followed by the chosen label.
            liveData.UnitText = serviceConfig.IsPressureTypeDisplayFullName ? liveData.UnitName : module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText;
            liveData.RangeText = module.Channel.SelectedFunctionalItem.RangeTextWithoutUnit + " " + liveData.UnitText;
            // The pressure type is mapped by member name. Enum.Parse throws ArgumentException if
            // NngPressureType has no member with that name.
            liveData.PType = Enum.Parse<NngPressureType>(module.Channel.SelectedPressureFunctionalItem.PType.ToString());
            liveData.IsPressureTypeDisplayFullName = serviceConfig.IsPressureTypeDisplayFullName;
            liveData.EnableZero = false;
            // Changing the pressure type is offered only when the product supports it, the ATM
            // setting mode is not BaroMeter, and this module is not the system ATM source. Any one
            // failing condition disables it.
            if (productConfig.IsSupportPressureTypeChange && serviceConfig.ATMSettingMode != ATMSettingType.BaroMeter && !module.AsSystemATM)
            {
                liveData.EnableSetPType = true;
            }
            else
            {
                liveData.EnableSetPType = false; 
            }
            liveData.AsSystemATM = module.AsSystemATM;
            liveData.IsStabled = module.Channel.SelectedPressureFunctionalItem.IsStabled;
            liveData.IsOverRange = module.Channel.SelectedPressureFunctionalItem.IsOverRange;
            liveData.NngExtendInfos = new List<NngExtendInfo>();
            int maxDigits = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.MaxDigits;
            // Inner modules store their pressure config under their Name, other modules under
            // their serial number. The lookup is also scoped by the inner range text.
            PressureModuleConfig pressureSetting = UserConfigManager.GetPressureModuleConfig(module.IsInnerModule ? module.Name : module.SN, module.Channel.GetSelectFunctionItemInnerRangeText());
            liveData.NngExtendInfos = new List<NngExtendInfo>();

            // Pressure is the fallback type. It is overwritten with the channel signal only inside
            // the statistics block. When statistics are null, the enable flags, height correction
            // and channel list also keep their defaults.
            liveData.MType = ModuleType.Pressure;

            var statistics = module.Channel.SelectedPressureFunctionalItem.Statistics;
            liveData.NngExtendInfos = new List<NngExtendInfo>();
            if (statistics != null)
            {
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                // Pressure snapshots carry four entries (MAX, RateInterval, MIN, AVG), with no
                // tare or companion reading as in the HT case. Their IsCheck flags come from the
                // pressure module config.
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.MAX,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.MaxValue.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = pressureSetting.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MAX.ToString())
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.RateInterval,
                    UnitId = personalizationConfig.RUnit.Id,
                    Unit = liveData.UnitText.Trim() +  personalizationConfig.RUnit.Name.Replace("1", ""),
                    Value = Obdalio.Core.Units.Convert(statistics.ChangeRate, RateUnit._1_s, personalizationConfig.RUnit).ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = pressureSetting.AuxiliaryInfo.Exists(o => o == ExtendInfoType.RateInterval.ToString())
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.MIN,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.MinValue.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = pressureSetting.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MIN.ToString())
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.AVG,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = statistics.Average.ToString(liveData.Digits, liveData.Decimals, maxDigits),
                    IsCheck = pressureSetting.AuxiliaryInfo.Exists(o => o == ExtendInfoType.AVG.ToString())
                });
                liveData.MType = module.Channel.Signal;
                liveData.StabilityEnable = module.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetStabilityConfig().Enable;
                liveData.TareEnable = module.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig().Enable;
                liveData.HeightCorrectionEnable = module.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig().Enable;
                liveData.HeightCorrectionValue = module.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.GetCorrectionValue();
                liveData.HeightCorrectionUnitText = module.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.Unit.ToString();
                liveData.FilterEnable = module.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig().Enable;

                liveData.Channel.selectIndex = module.Channel.SelectedFunctionalIndex;
                foreach (var item in module.Channel.FunctionalItems)
                {
                    LiveDataFuncitonItem functionItem = new LiveDataFuncitonItem();
                    // The range label is built in two steps. First the unit label is chosen by the
                    // display setting, then the range text without unit and a space are put in
                    // front of it.
                    functionItem.RangeText = serviceConfig.IsPressureTypeDisplayFullName ? item.VarMgr.Ref.PV.Unit.Name : item.VarMgr.Ref.PV.UnitText;
                    functionItem.RangeText = item.Range.RangeTextWithoutUnit + " " + functionItem.RangeText;
                    functionItem.URV = item.Range.URV;
                    functionItem.LRV = item.Range.LRV;

                    liveData.Channel.FunctionItems.Add(functionItem);
                }
            }

            return liveData;
        }

        /// <summary>
        /// Starts one background task and returns at once. The task's loop never exits, so each
        /// call starts another publisher.
        /// </summary>
        public static void PubSendLiveData()
        {
            Task.Run(() =>
            {
                // Six fixed slots, CH1 to CH5 plus the virtual channel, make every published list
                // have six entries in this order. A slot with no matching online data stays
                // present, marked offline.
                NngLiveData[] liveDatas = new NngLiveData[]
                {
                    new NngLiveData{ Name="CH1", IsOnline = false},
                    new NngLiveData{ Name="CH2", IsOnline = false},
                    new NngLiveData{ Name="CH3", IsOnline = false},
                    new NngLiveData{ Name="CH4", IsOnline = false},
                    new NngLiveData{ Name="CH5", IsOnline = false},
                    new NngLiveData{ Name= ChannelName.Virtual.ToString(), IsOnline = false},
                };

                // The virtual module is created once here, before the first read of ModuleManager
                // services.
                IntialVirtualChannel();

                // The loop body is the try statement. An exception in one round is logged,
                // followed by a 200 ms pause, and the next round starts, so errors never end the
                // task.
                while (true)
                try
                {
                    var modules =  ModuleManager.Instance.GetServices();
                    // While the service list is null, nothing is published; the loop waits 200 ms
                    // and asks again.
                    if(modules == null){
                        Thread.Sleep(200);
                        continue;
                    }
                    List<NngLiveData> datas = new List<NngLiveData>();
                    foreach (var module in modules)
                    {
                        NngLiveData liveData = null;
                        // Only PM and HTM direct-connection services produce data. Any other
                        // service type leaves liveData null and is skipped.
                        if (module is PMDirectConnectionService)
                        {
                            liveData = GetPMLiveData((PMDirectConnectionService)module);
                        }
                        else if (module is HTMDirectConnectionService)
                        {
                            liveData = GetHTMLiveData((HTMDirectConnectionService)module);
                        }

                        // A snapshot is kept only if CheckChanelName accepts its name. Slots are
                        // matched by name below, so other names would never be published anyway.
                        if (liveData != null && CheckChanelName(liveData.Name))
                            datas.Add(liveData);
                    }

                    // Virtual-channel data is appended after the real modules. If a name matches
                    // twice, FirstOrDefault below picks the earlier entry.
                    AddVirtualChannelLiveData(datas);

                    {

                        for (int i = 0; i < liveDatas.Length; i++)
                        {
                            // Slots are filled by name. With duplicate names, the first snapshot
                            // in datas wins.
                            var findData = datas?.FirstOrDefault(o => o.Name == liveDatas[i].Name);
                            if (findData != null && findData.IsOnline == true)
                            {
                                // An online snapshot replaces the slot object itself. Otherwise
                                // the slot keeps its previous object with IsOnline cleared, so the
                                // last values are still sent but marked offline.
                                liveDatas[i] = findData;
                            }
                            else
                            {
                                liveDatas[i].IsOnline = false;
                            }
                        }
                        var overRangeLiveDatas = liveDatas?.ToList();
                        // The alarm runs while any online slot reports over-range and stops in a
                        // round with none. Offline slots are ignored even if their stale data was
                        // over range.
                        var findOverRangeData = overRangeLiveDatas?.Exists(o => o.IsOverRange && o.IsOnline == true);
                        if (findOverRangeData ?? false)
                            SoundManager.StartOverRangeAlarm();
                        else
                            SoundManager.StopOverRangeAlarm();
                        // The whole six-slot array is sent each round, including offline slots,
                        // serialized as JSON.
                        int result = NngService.Entity.ModulePubSend<List<NngLiveData>>(Topic.LiveData, liveDatas.ToList(), SerializeType.Json);
                    }
                    // About 100 ms between rounds, plus the time spent building and sending.
                    Thread.Sleep(100);
                }
                catch (Exception ex)
                {
                    // The log line carries a millisecond time of day and the full exception text,
                    // and is written at Info level.
                    LogHelper.Logger.Info("NngPubSend Erro " + DateTime.Now.ToString("HH:mm:ss.fff") + " " + ex.ToString());
                    Thread.Sleep(200);
                }
            });
        }

        /// <summary>
        /// Creates the virtual pressure module only when ModuleManager has none yet. It gives the
        /// module a single absolute kPa range whose bounds come from the saved virtual config.
        /// </summary>
        private static void IntialVirtualChannel()
        {
            if (Modules.ModuleManager.Instance.VirtualPressureModule == null)
            {
                TelveriaPressureModule module = new TelveriaPressureModule("Virtual", true);
                UserConfigManager.LoadModule(module.Name, module.ModuleCategory.ToString());
                VirtualModuleConfig virtualConfig = UserConfigManager.GetVirtualModuleConfig();

                // The range limit is set to the same bounds as the range itself, so the virtual
                // range cannot be widened past the configured span.
                TPressureRangeOption rangeOption = new TPressureRangeOption(4, 6);
                rangeOption.SetRangeLimit(PressureType.A, PressureUnit.kPa, virtualConfig.VirtualLrv_kPa, virtualConfig.VirtualUrv_kPa);
                TelveriaPressureModuleAccuracy.AnalyzeAccuracy("0.01%FS", 6, out TAccuracy rangeAccuracy);

                TPressureRange pressureRange = new TPressureRange("InnerRange", PressureType.A, PressureUnit.kPa,
                                virtualConfig.VirtualLrv_kPa,
                                virtualConfig.VirtualUrv_kPa,
                                6,
                                6,
                                rangeAccuracy,
                                rangeOption
                                );
                PressureFunctionalItem pressureFunctionalItem = new PressureFunctionalItem(Guid.NewGuid(), module.Channel, pressureRange);
                // The functional items are set before the variable and function managers are
                // initialized. UpdateVirtualChannelRange uses the same order.
                module.Channel.SetFunctionalItems(new PressureFunctionalItem[] { pressureFunctionalItem });
                module.Channel.InitializeProcessVariableManager();
                module.Channel.InitializeProcessFunctionManager();

                // Select-range config is keyed by Name for inner modules and by SN otherwise. The
                // select range is pointed at the new range's text before SetPressureModuleConfig
                // applies it.
                ZALVOTRA.ConfigCenter.Config.ModuleSelectRangeConfig moduleSelectRangeConfig = UserConfigManager.GetModuleSelectRangeConfig(module.IsInnerModule ? module.Name : module.SN);
                //設置氣壓選型
                PMConfigHelper.LoadPMConfig(module);
                moduleSelectRangeConfig.SelectRange = pressureRange.RangeText;
                SetPressureModuleConfig(module, moduleSelectRangeConfig);
                // The module is stored in ModuleManager only after it is fully configured. Until
                // then VirtualPressureModule stays null and this method will build it again.
                Modules.ModuleManager.Instance.VirtualPressureModule = module;
            }
        }
        /// <summary>
        /// Replaces the virtual module's ranges with one new absolute kPa range from lrv to urv,
        /// under a fresh Guid, then saves the bounds. A null module changes nothing, and lrv and
        /// urv are used exactly as given.
        /// </summary>
        public static void UpdateVirtualChannelRange(TelveriaPressureModule module, double lrv, double urv)
        {
            if (module != null)
            {
                VirtualModuleConfig virtualConfig = UserConfigManager.GetVirtualModuleConfig();
                TPressureRangeOption rangeOption = new TPressureRangeOption(4, 6);
                // As in IntialVirtualChannel, the range limit equals the range bounds.
                rangeOption.SetRangeLimit(PressureType.A, PressureUnit.kPa, lrv, urv);
                TelveriaPressureModuleAccuracy.AnalyzeAccuracy("0.01%FS", 6, out TAccuracy rangeAccuracy);

                TPressureRange pressureRange = new TPressureRange("InnerRange", PressureType.A, PressureUnit.kPa,
                                lrv,
                                urv,
                                6,
                                6,
                                rangeAccuracy,
                                rangeOption
                                );
                PressureFunctionalItem pressureFunctionalItem = new PressureFunctionalItem(Guid.NewGuid(), module.Channel, pressureRange);
                // The new single-item array replaces all previous functional items. The managers
                // are then initialized again for the new item.
                module.Channel.SetFunctionalItems(new PressureFunctionalItem[] { pressureFunctionalItem });
                module.Channel.InitializeProcessVariableManager();
                module.Channel.InitializeProcessFunctionManager();

                // The fetched config object is updated as well as saved. SetVirtualModuleConfig
                // takes urv before lrv, and its other settings are passed through unchanged.
                virtualConfig.VirtualUrv_kPa = urv;
                virtualConfig.VirtualLrv_kPa = lrv;
                UserConfigManager.SetVirtualModuleConfig(virtualConfig.Enabled, virtualConfig.CalculateType, virtualConfig.InvolvedAverageChannels, virtualConfig.InvolvedDiffChannels, urv, lrv);
            }
        }
    }
}
