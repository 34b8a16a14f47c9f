/*
 * Builds and sizes a virtual pressure channel from the live readings of real channels, answers
 * requests for module versions, statistics resets and range selection, and applies saved settings
 * to temperature/humidity modules. AddVirtualChannelLiveData and UptateVritualModuleRange both
 * work on the shared ModuleManager.Instance.VirtualPressureModule and on the same live-data list,
 * matching entries by channel name. The three request handlers read their parameters from an
 * NngCommMsg and send their JSON reply through Entity.RepSend in a finally block, so failures and
 * early returns still answer the caller. SetFunctionItemIndex selects a range and persists it with
 * UserConfigManager, then calls SetHTModuleConfig or SetPressureModuleConfig to load the settings
 * stored for that range.
 */
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using static ZALVOTRA.BLL.Nng.NngService;
using ZALVOTRA.BLLCommon;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Business;
using Obdalio.Business.Humidity;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Temperature;
using Obdalio.Business.THModule;
using Obdalio.Core;

namespace ZALVOTRA.BLL.NngManeger
{
    /// <summary>
    /// 系统管理类
    /// </summary>
    public partial class NngMgr
    {
        #region 模块相关
        #region private
        /// <summary>
        /// 添加虚拟模块
        /// </summary>
        /// <param name="currentLiveDataList"></param>
        private static void AddVirtualChannelLiveData(List<NngLiveData> currentLiveDataList)
        {
            // Without a virtual-module configuration nothing is added, so the list leaves this
            // method unchanged.
            var vminfo = UserConfigManager.GetVirtualModuleConfig();
            if (vminfo == null) return;
            // The calculation type picks which configured channel list feeds the value: the
            // differential list for Differential, and the average list for every other type.
            List<ChannelName> abschs = vminfo.CalculateType == VirtualCHCalculateType.Differential ? vminfo.InvolvedDiffChannels : vminfo.InvolvedAverageChannels;

            // The atmosphere channel is dropped from the inputs, whichever list was chosen.
            var selchs = abschs.Where(o => o != ChannelName.Atm).ToList();
            var selvalue = GetVirtualValue_kPa(currentLiveDataList, vminfo.CalculateType, selchs);
            // When no value can be computed, the null result becomes NaN, and that NaN is still
            // published below rather than the module being skipped.
            double virtvalue = selvalue ?? double.NaN;
            // Only the first of the five slots carries the virtual value; the other four stay NaN.
            float[] nLivedata = new float[5] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
            nLivedata[0] = Convert.ToSingle(virtvalue);

            var vmode = ModuleManager.Instance.VirtualPressureModule;
            vmode.LiveData = new Obdalio.Business.PressureModule.PMLiveData(nLivedata, PressureUnit.kPa);
            // The same kPa value is given twice as the channel's process values, typed as Total
            // pressure.
            vmode.Channel.SetProcessValues(PressureType.Total, PressureUnit.kPa, new double[] { virtvalue , virtvalue});
            // The module is marked Available on every call, including when the value is NaN.
            vmode.SetModuleStatus(ModuleStatus.Available);

            //虚拟模块上传数据
            var sd = GetVirtualLiveData(vmode);
            {
                // The entry built from the freshly updated module takes its Enabled flag from the
                // configuration, and it is appended so that it travels with the real channels'
                // data.
                sd.Enabled = vminfo.Enabled;
            }
            currentLiveDataList.Add(sd);
        }
        /// <summary>
        /// 设置虚拟模块量程
        /// </summary>
        /// <param name="currentLiveDataList"></param>
        /// <param name="activeChanels"></param>
        /// <returns></returns>
        private static bool UptateVritualModuleRange(List<NngLiveData> currentLiveDataList, List<ChannelName> activeChanels)
        {
            // Returns true only when a range was built. It stays false if there is no virtual
            // module or if no active channel has online data.
            var retbool = false;

            var _virtm = ModuleManager.Instance.VirtualPressureModule;
            if (_virtm == null) return retbool;

            // Min starts at the largest double and max at the smallest, so the first reading sets
            // both.
            var virmin = double.MaxValue;
            var virmax = double.MinValue;
            foreach (var channel in activeChanels)
            {
                // Live data is matched to a channel by comparing its Name with the enum member
                // name. A channel without an entry, or whose entry is offline, is left out of the
                // range.
                var data = currentLiveDataList.FirstOrDefault(o => o.Name == channel.ToString());
                if (data == null) continue;
                if (!data.IsOnline) continue;
                // Each reading is converted from the unit its UnitID names into kPa, so that all
                // channels are compared in one unit.
                var dv = Obdalio.Core.Units.Convert(data.Value, Units.GetUnitById(data.UnitID), PressureUnit.kPa);
                if (data.PType == NngPressureType.Gauge)//表压需要转换为绝压
                {
                    // A gauge reading has the current atmosphere value, in kPa, added to it.
                    // For example, 50 kPa gauge with an atmosphere of 101.3 kPa gives 151.3.
                    dv = dv + GetATM_Value_kPa();
                }

                // Example: readings of 120 kPa and of 50 kPa gauge with a 101.3 kPa atmosphere
                // give a range of 120 to 151.3 kPa; a single reading makes min and max equal.
                if (dv < virmin) virmin = dv;
                if (dv > virmax) virmax = dv;
            }

            // If the start values survive the loop, no channel contributed, and the virtual module
            // keeps the functional items it already had.
            if (virmin == double.MaxValue) return retbool;
            if (virmax == double.MinValue) return retbool;

            //配置
            TPressureRangeOption opt = new TPressureRangeOption(4, 6);
            // The range is built in kPa as Total pressure from the observed minimum to the
            // observed maximum, with 6 digits and a fixed 0.01%FS accuracy text.
            TelveriaPressureModuleAccuracy.AnalyzeAccuracy("0.01%FS", 6, out TAccuracy acc);
            TPressureRange myRange = new TPressureRange("InnerRange", PressureType.Total, PressureUnit.kPa, virmin, virmax, 6, 6, acc, opt);
            var virItem = new PressureFunctionalItem(Guid.NewGuid(), _virtm.Channel, myRange);
            // The new item replaces every functional item of the virtual channel and is selected
            // at index 0. A fresh Guid is created on each call.
            _virtm.Channel.SetFunctionalItems(new PressureFunctionalItem[] { virItem }, 0);

            retbool = true;

            return retbool;
        }
        /// <summary>
        /// 检查压力名称是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool CheckChanelName(string? name)
        {
            // Matching is exact and case-sensitive against the ChannelName member names, so "Atm"
            // passes while "atm", null and empty strings return false.
            bool ret = false;
            if (!string.IsNullOrEmpty(name))
            {
                var ps = Enum.GetValues<ChannelName>();
                var found = ps?.Any(o => o.ToString() == name) ?? false;

                if (found) ret = true;
            }

            return ret;
        }
        /// <summary>
        /// 获取模块版本
        /// </summary>
        /// <param name="msg"></param>
        private static void GetModuleVersions(NngCommMsg msg)
        {
            // The reply is created before the try so that the finally block can always send it,
            // even after an exception or the early return for no modules.
            NngModuleVsersions repMsg = new NngModuleVsersions();
            try
            {
                var modules = ModuleManager.Instance.GetServices();
                // With no modules the handler returns at once, and the finally block sends the
                // reply without entries.
                if (modules == null || modules.Count == 0)
                {
                    return;
                }
                // Only TelveriaPressureModule and HTModule instances produce an entry; any other
                // module type is skipped without a message.
                foreach (var module in modules)
                {
                    //逐个遍历
                    if (module.Module is TelveriaPressureModule apm)
                    {
                        var item = new NngModuleVsersion();
                        item.Id = apm.Id;
                        item.SN = apm.SN;
                        item.PortName = apm.CommParams.Dispatcher.Client.Name;//连接的端口
                        item.Name = apm.Name;
                        item.Version = apm.Feature.SWVersion.Text;
                        item.ModuleType = apm.ModuleCategory.ToString();
                        repMsg.Modules.Add(item);
                    }
                    else if (module.Module is HTModule ht)
                    {
                        var item = new NngModuleVsersion();
                        item.Id = ht.Id;
                        item.SN = ht.SN;
                        item.PortName = ht.CommParams.Dispatcher.Client.Name;//连接的端口
                        item.Name = ht.Name;
                        item.Version = ht.Feature.SWVersion.Text;
                        item.ModuleType = ht.ModuleCategory.ToString();
                        repMsg.Modules.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception keeps the entries already added and marks the reply as failed with
                // the exception message.
                repMsg.IsOK = false;
                repMsg.Msg = ex.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), repMsg, SerializeType.Json);//发送
            }
        }
        /// <summary>
        /// 重置扩展项
        /// </summary>
        /// <param name="msg"></param>
        private static void RestExtendInfo(NngCommMsg msg)
        {
            // The reply is sent in the finally block, whichever branch returns.
            NngReplyMsg nngmodule = new NngReplyMsg();

            try
            {
                var msgModel = msg.GetNngModel<NngSetUpParameters>();

                // The target module is found by comparing Module.Id with the "Id" parameter; a
                // missing module gives the "not find Module" reply.
                var Id = msgModel.Parameters["Id"];
                var modules = ModuleManager.Instance.GetServices();
                var myModle = modules.FirstOrDefault(o => o.Module.Id == Id);
                if (myModle == null)
                {
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "not find Module";
                    return;
                }
                // The category, not the runtime type, decides the cast. A module reporting the
                // pressure category must therefore be a TelveriaPressureModule, or the cast throws
                // into the catch.
                if (myModle.Module.ModuleCategory == Obdalio.Business.ModuleCategory.压力模块)
                {
                    var ap = (TelveriaPressureModule)myModle.Module;
                    // Only the statistics of the currently selected functional item are reset. If
                    // there is no selection or no statistics object, nothing happens.
                    ap.Channel.SelectedPressureFunctionalItem?.Statistics?.Reset();
                }
                else if (myModle.Module.ModuleCategory == Obdalio.Business.ModuleCategory.温湿度模块)
                {
                    var ap = (HTModule)myModle.Module;
                    // A humidity selection is tried first and a temperature one second. A
                    // selection of any other type resets nothing, and no error message is set.
                    var thsel = ap.Channel.SelectedFunctionalItem as HumidityFunctionalItem;
                    if (thsel != null)
                    {
                        thsel?.Statistics?.Reset();
                    }
                    else
                    {
                        var tsel = ap.Channel.SelectedFunctionalItem as TemperatureFunctionalItem;
                        if (tsel != null)
                        {
                            tsel?.Statistics?.Reset();
                        }
                    }
                }
                else
                {
                    // Categories other than pressure and temperature/humidity are refused.
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "Module Category Module";
                    return;
                }
            }
            catch (Exception e)
            {
                nngmodule.IsOK = false;
                nngmodule.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), nngmodule, SerializeType.Json);//发送
            }
        }

        /// <summary>
        /// 设置模块选择索引
        /// </summary>
        /// <param name="msg"></param>
        private static void SetFunctionItemIndex(NngCommMsg msg)
        {
            // On success this variable is replaced with the module description, so the finally
            // block sends either that description or this object with its error fields.
            NngModuleInfo nngmodule = new NngModuleInfo();

            try
            {
                var msgModel = msg.GetNngModel<NngSetUpParameters>();

                var Id = msgModel.Parameters["Id"];
                // A SelectIndex of -1 turns on automatic ranging. A non-numeric value makes
                // Int32.Parse throw, and the catch reports its message.
                var SelectIndex = Int32.Parse(msgModel.Parameters["SelectIndex"]);
                var modules = ModuleManager.Instance.GetServices();
                var myModle = modules.FirstOrDefault(o => o.Module.Id == Id);
                if (myModle == null)
                {
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "not find Module";
                    return;
                }
                if (myModle.Module is TelveriaPressureModule aplm)
                {
                    var isAutoRange = SelectIndex == -1;
                    aplm.Channel.SetIsAutoRangeEnabled(isAutoRange);


                    // Both unit ids are read before any parameters change. The channel's unit is
                    // applied to the items, and the selected range's unit is compared with it to
                    // decide whether statistics are reset.
                    var selunit = aplm.Channel.PUnit.Id;
                    var nselunit = aplm.Channel.SelectedPressureFunctionalItem.Range.Unit.Id;
                    //修改固件为自动量程
                    if (isAutoRange)
                    {
                        // In auto-range mode every pressure item of the channel gets the selected
                        // item's pressure type, the channel unit and the digits of the selected
                        // range, and each item is saved.
                        foreach (IFunctionalItem item in aplm.Channel.FunctionalItems)
                        {
                            var pressureItem = item as PressureFunctionalItem;
                            if (pressureItem != null)
                            {
                                // This return leaves the handler before any range is selected, and
                                // the finally block sends the failed reply.
                                if (!pressureItem.SetParameters(aplm.Channel.SelectedPressureFunctionalItem.PType, Units.GetUnitById(selunit) as PressureUnit, pressureItem.Channel.SelectedFunctionalItem.Range.Digits))
                                {
                                    nngmodule.IsOK = false;
                                    nngmodule.Msg = "Set Functional Error";
                                    return;
                                }
                                // This check runs once per pressure item, so the selected item's
                                // statistics can be reset more than once in one request.
                                if (selunit != nselunit)
                                {
                                    aplm.Channel.SelectedPressureFunctionalItem.Statistics?.Reset();
                                }
                                SavePressureModuleConfig(pressureItem);
                            }
                        }
                    }
                    else
                    {
                        // Outside auto-range, only the selected item is updated and saved.
                        if (!aplm.Channel.SelectedPressureFunctionalItem.SetParameters(aplm.Channel.SelectedPressureFunctionalItem.PType, Units.GetUnitById(selunit) as PressureUnit, aplm.Channel.SelectedFunctionalItem.Range.Digits))
                        {
                            nngmodule.IsOK = false;
                            nngmodule.Msg = "Set Functional Error";
                            return;
                        }
                        if (selunit != nselunit)
                        {
                            aplm.Channel.SelectedPressureFunctionalItem.Statistics?.Reset();
                        }
                        SavePressureModuleConfig(aplm.Channel.SelectedPressureFunctionalItem);
                    }
                }
                // This runs for every module found. Only pressure and temperature/humidity modules
                // get the new index applied, while other categories clear IsOK.
                switch (myModle.Module.ModuleCategory)
                {
                    case ModuleCategory.压力模块:
                        (myModle.Module as TelveriaPressureModule).Channel.SetFunctionalItems((myModle.Module as TelveriaPressureModule).Channel.FunctionalItems, SelectIndex);
                        break;
                    case ModuleCategory.温湿度模块:
                        (myModle.Module as HTModule).Channel.SetFunctionalItems((myModle.Module as HTModule).Channel.FunctionalItems, SelectIndex);
                        break;
                    case ModuleCategory.不定义:
                    default:
                        nngmodule.IsOK = false;
                        break;
                }

                // The default branch above is the place in this path that clears IsOK before this
                // check, which then ends the handler with an error reply.
                if (!nngmodule.IsOK)
                {
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "Set Functional Error";
                    return;
                }
                // The module is looked up again by Id in the same collection before the selection
                // is read back and stored.
                myModle = modules.FirstOrDefault(o => o.Module.Id == Id);
                if (myModle == null)
                {
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "Module Id Error";
                    return;
                }
                if (myModle.Module.ModuleCategory == ModuleCategory.压力模块)
                {
                    var pm = myModle.Module as TelveriaPressureModule;
                    // The chosen range text is persisted, keyed by name for inner modules and by
                    // serial number otherwise. It is then applied through the module config
                    // routine before the reply is built from the module.
                    var temp = new ModuleSelectRangeConfig(pm.Channel.SelectedFunctionalItem.RangeText);
                    UserConfigManager.SetModuleSelectRangeConfig(pm.IsInnerModule ? pm.Name : pm.SN, pm.ModuleCategory.ToString(), temp);
                    SetPressureModuleConfig(pm, temp);
                    nngmodule = PressureModuleToNngModuleInfo(pm);
                }
                else if (myModle.Module.ModuleCategory == ModuleCategory.温湿度模块)
                {
                    var htm = myModle.Module as HTModule;
                    var temp = new ModuleSelectRangeConfig(htm.Channel.SelectedFunctionalItem.RangeText);
                    // Temperature/humidity selections are always keyed by serial number.
                    UserConfigManager.SetModuleSelectRangeConfig(htm.SN, htm.ModuleCategory.ToString(), temp);
                    SetHTModuleConfig(htm, temp);
                    nngmodule = HTModuleToNngModuleInfo(htm);
                }
                else
                {
                    nngmodule.IsOK = false;
                    nngmodule.Msg = "Module Category Error";
                    return;
                }
            }
            catch (Exception e)
            {
                nngmodule.IsOK = false;
                nngmodule.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), nngmodule, SerializeType.Json);//发送
            }
        }
        /// <summary>
        /// Selects the functional item that matches the stored range text, or stores the current
        /// selection's text when none matches. It then loads the resolution, stability, filter and
        /// tare settings saved for that range and applies them to the selected item. The selection
        /// must come first, because every later lookup is keyed by the selected item's range text.
        /// </summary>
        public static void SetHTModuleConfig(HTModule htm,ModuleSelectRangeConfig selectRangeConfig)
        {
            string selectText = string.Empty;
            // An empty stored range is replaced by the current selection's inner range text and
            // written back.
            if (string.IsNullOrEmpty(selectRangeConfig.SelectRange))
            {
                selectRangeConfig.SelectRange = htm.Channel.GetSelectFunctionItemInnerRangeText();
                UserConfigManager.SetModuleSelectRangeConfig(htm.SN, htm.ModuleCategory.ToString(), selectRangeConfig);
            }
            else
            {
                // Humidity items are matched by RangeText and temperature items by their
                // InnerRange text, both trimmed; any other item type never matches.
                var fitem = htm.Channel.FunctionalItems.FirstOrDefault(o =>
                {
                    if (o is HumidityFunctionalItem)
                    {
                        return selectRangeConfig.SelectRange.Trim() == (o as HumidityFunctionalItem).RangeText.Trim();
                    }
                    else if (o is TemperatureFunctionalItem)
                    {
                        return selectRangeConfig.SelectRange.Trim() == (o as TemperatureFunctionalItem).InnerRange.ToString().Trim();
                    }
                    else return false;
                });
                // With no match the current selection stays, and its text overwrites the stored
                // value.
                if (fitem == null)
                {
                    selectRangeConfig.SelectRange = htm.Channel.GetSelectFunctionItemInnerRangeText();
                    UserConfigManager.SetModuleSelectRangeConfig(htm.SN, htm.ModuleCategory.ToString(), selectRangeConfig);
                }
                else
                {
                    htm.Channel.SetFunctionalItems(htm.Channel.FunctionalItems, fitem);
                }
            }
            selectText = selectRangeConfig.SelectRange.Trim();
            // The HT settings are looked up by serial number, the trimmed range text and the
            // channel's signal.
            var temconfig = UserConfigManager.GetHTModuleConfig(htm.SN, selectText.Trim(), htm.Channel.Signal);
            // Humidity items take only a resolution. Temperature items also take the temperature
            // unit from the personalization settings.
            if (htm.Channel.Signal == SignalCategory.Humidity)
            { (htm.Channel.SelectedFunctionalItem as HumidityFunctionalItem).SetParameters(temconfig.Resolution); }
            else
            {
                var generalPc = ZALVOTRA.ConfigCenter.UserConfigManager.GetPersonalizationConfig();
                (htm.Channel.SelectedFunctionalItem as TemperatureFunctionalItem).SetParameters(generalPc.TUnit, temconfig.Resolution);
            }
            // Stability, filter and tare settings are all looked up by serial number and the
            // selected item's inner range text; stability also receives the channel range.
            htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetStabilityConfig(UserConfigManager.GetStabilityConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText()), htm.Channel.Range);
            htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetFilterConfig(UserConfigManager.GetFilterConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText()));
            // The filter's delta reference is one thousandth of the selected range span, so a span
            // of 100 gives 0.1. It is set only when a Filter process function exists.
            var hum = htm.Channel.SelectedFunctionalItem as HumidityFunctionalItem;
            if (hum != null)
                hum.FuncMgr.GetProcessFunction<Obdalio.Business.ProcessFunctions.Filter>()?.SetVariableFactorFirstOrderDeltaReference(hum.Range.Span * 0.001);
            else
            {
                var tem = htm.Channel.SelectedFunctionalItem as TemperatureFunctionalItem;
                if (tem != null) tem.FuncMgr.GetProcessFunction<Obdalio.Business.ProcessFunctions.Filter>()?.SetVariableFactorFirstOrderDeltaReference(tem.Range.Span * 0.001);

            }
            htm.Channel.SelectedFunctionalItem.FuncMgr.configHelper.SetTareConfig(UserConfigManager.GetTareConfig(htm.SN, htm.Channel.GetSelectFunctionItemInnerRangeText()));

        }
        #endregion
#endregion
    }
}
