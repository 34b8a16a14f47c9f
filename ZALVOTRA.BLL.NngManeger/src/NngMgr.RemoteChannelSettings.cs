/*
 * Serves remote requests that read or change settings of the online measurement modules, one
 * channel per module, as flat string lists. Each Get handler walks
 * Modules.ModuleManager.Instance.GetServices(), skips offline modules, and for each remaining one
 * appends the channel number from GetChannelNumber followed by a fixed or counted run of values,
 * so a client must know the record layout to split the list. Each Set handler finds the first
 * online module whose channel number equals CommandParameter[0], parses the remaining parameters
 * in order, and hands the result to a matching NngMgr setter; IsOK turns true only after that
 * setter succeeds.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.Remote;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Business.THModule;
using Obdalio.Core;


namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        #region 分辨率相关函数

        /// <summary>
        /// Returns pairs of channel number and the digit count of the selected functional item on
        /// the module's first channel; two online modules give four entries. Only Channels[0] is
        /// read, so a module with more channels reports its first one only. On an exception the
        /// loop stops, IsOK becomes false with the message, and pairs already added stay in
        /// ResponseData.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelResolution(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        rsp.ResponseData.Add(item.Module.Channels[0].SelectedFunctionalItem.Digits.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Expects CommandParameter[0] as the channel number and [1] as integer text for the
        /// resolution. A missing parameter throws inside the try, so the caller then gets IsOK
        /// false with the exception message rather than a bare false.
        /// </summary>
        public static NngRemoteResponse SetOnlineChannelResolution(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                // The match compares the string from GetChannelNumber with the request text
                // exactly; if several online modules yield the same number, FirstOrDefault takes
                // the first in service order.
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }
                if (!int.TryParse(request.CommandParameter[1], out int resolution))
                {
                    return rsp;
                }
                // When the setter reports failure IsOK stays false and Msg stays unset, so the
                // client sees the same answer as for an unknown channel or unparsable number.
                if (!NngMgr.SetResolution(connection.Module, resolution))
                {
                    return rsp;
                }
            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            // Reached only when every lookup, parse and setter call passed without an exception.
            rsp.IsOK = true;
            return rsp;
        }

        #endregion


        #region 量程相关函数
        /// <summary>
        /// Same pair layout as the resolution getter, but the second entry is the numeric Id of the
        /// unit of the selected range, which is the form SetOnlineChannelUnit expects back in
        /// CommandParameter[1].
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelUnit(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        rsp.ResponseData.Add(item.Module.Channels[0].SelectedFunctionalItem.Range.Unit.Id.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        public static NngRemoteResponse SetOnlineChannelUnit(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }
                // The unit arrives as its integer Id; the parsed number goes to SetUnit without a
                // lookup here, so whether an unknown Id is refused rests on SetUnit's result.
                if (!int.TryParse(request.CommandParameter[1], out int unitId))
                {
                    return rsp;
                }
                if (!NngMgr.SetUnit(connection.Module, unitId))
                {
                    return rsp;
                }
            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            rsp.IsOK = true;
            return rsp;

        }
        #endregion

        #region 滤波相关函数
        /// <summary>
        /// Emits five entries per module: channel number, enable flag, filter type, first-order
        /// factor and filter time. Only Pressure and TH modules are included; other categories hit
        /// continue before anything is added, so no partial record is written for them.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelFilter(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        NngModuleInfo nngModuleInfo = null;
                        // The cast is chosen by ModuleCategory, so a module reporting Pressure
                        // must really be a TelveriaPressureModule (and TH an HTModule); otherwise
                        // the cast throws and the catch ends the whole loop.
                        if (item.Module.ModuleCategory == ModuleCategory.Pressure)
                        {
                            var pressureModule = (TelveriaPressureModule)item.Module;
                            nngModuleInfo = PressureModuleToNngModuleInfo(pressureModule);
                        }
                        else if (item.Module.ModuleCategory == ModuleCategory.TH)
                        {
                            var thModule = (HTModule)item.Module;
                            nngModuleInfo = HTModuleToNngModuleInfo(thModule);
                        }
                        else
                        {
                            continue;
                        }
                        
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        // Values come from the NngModuleInfo built by the converter above, not
                        // straight from the module object.
                        var filter = nngModuleInfo.Channel.ModuleParameters.Filter;
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(filter.Enable));
                        rsp.ResponseData.Add(NngMgr.GetEnumValueStr<NngFilterType>(filter.FilterType));
                        // ToString uses the current culture, as double.TryParse does in the
                        // setter, so a value such as 0.5 round-trips when both ends share the
                        // culture.
                        rsp.ResponseData.Add(filter.FirstOrderFilterFactor.ToString());
                        rsp.ResponseData.Add(filter.FilterTime.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Parameters follow the getter's record: [0] channel, [1] enable flag, [2] filter type,
        /// [3] first-order factor, [4] integer filter time. Unlike the getter, the lookup does not
        /// restrict the category, so any online module with the matching channel number reaches
        /// SetFilter.
        /// </summary>
        public static NngRemoteResponse SetOnlineChannelFilter(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }

                // The enable flag goes through GetBooleanFromStr with no failure branch here, so
                // only the type and the two numbers can end the request early.
                var nngFilter = new NngFilter()
                {
                    Enable = NngMgr.GetBooleanFromStr(request.CommandParameter[1]),
                };
                // This Enum.TryParse overload is case-sensitive and accepts a member name or
                // numeric text; anything else returns IsOK false before the module is touched.
                if (!Enum.TryParse<NngFilterType>(request.CommandParameter[2], out var filterType))
                {
                    return rsp;
                }
                nngFilter.FilterType = filterType;
                if (!double.TryParse(request.CommandParameter[3], out var firstOrderFilterFactor))
                {
                    return rsp;
                }
                nngFilter.FirstOrderFilterFactor = firstOrderFilterFactor;
                if (!int.TryParse(request.CommandParameter[4], out var filterTime))
                {
                    return rsp;
                }
                nngFilter.FilterTime = filterTime;
                if (!NngMgr.SetFilter(connection.Module, nngFilter))
                {
                    return rsp;
                }
            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            rsp.IsOK = true;
            return rsp;
        }
        #endregion

        #region 稳定性相关函数

        /// <summary>
        /// Six entries per Pressure or TH module: channel number, enable flag, percent flag,
        /// percent value, absolute value and stability time. Both the percent and the absolute
        /// value are sent whichever way the percent flag is set.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelStability(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        NngModuleInfo nngModuleInfo = null;
                        if (item.Module.ModuleCategory == ModuleCategory.Pressure)
                        {
                            var pressureModule = (TelveriaPressureModule)item.Module;
                            nngModuleInfo = PressureModuleToNngModuleInfo(pressureModule);
                        }
                        else if (item.Module.ModuleCategory == ModuleCategory.TH)
                        {
                            var thModule = (HTModule)item.Module;
                            nngModuleInfo = HTModuleToNngModuleInfo(thModule);
                        }
                        else
                        {
                            continue;
                        }
                        
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        var stability = nngModuleInfo.Channel.ModuleParameters.Stability;
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(stability.Enable));
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(stability.IsStabilityValueInPercent));
                        rsp.ResponseData.Add(stability.StabilityValueInPercent.ToString());
                        rsp.ResponseData.Add(stability.StabilityValue.ToString());
                        rsp.ResponseData.Add(stability.StabilityTime.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Reads [1] enable, [2] percent flag, [3] percent value, [4] absolute value, [5] integer
        /// time, the same order the getter writes. The object is filled field by field and reaches
        /// SetStablility only after all three numbers parse, so a bad [5] leaves the module
        /// unchanged.
        /// </summary>
        public static NngRemoteResponse SetOnlineChannelStability(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }

                var nngStability = new NngStability()
                {
                    Enable = NngMgr.GetBooleanFromStr(request.CommandParameter[1]),
                    IsStabilityValueInPercent = NngMgr.GetBooleanFromStr(request.CommandParameter[2]),
                };
                if (!double.TryParse(request.CommandParameter[3], out var stabilityValueInPercent))
                {
                    return rsp;
                }
                nngStability.StabilityValueInPercent = stabilityValueInPercent;
                if (!double.TryParse(request.CommandParameter[4], out var stabilityValue))
                {
                    return rsp;
                }
                nngStability.StabilityValue = stabilityValue;
                if (!int.TryParse(request.CommandParameter[5], out var stabilityTime))
                {
                    return rsp;
                }
                nngStability.StabilityTime = stabilityTime;
                if (!NngMgr.SetStablility(connection.Module, nngStability))
                {
                    return rsp;
                }
            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            rsp.IsOK = true;
            return rsp;
        }

        #endregion

        #region 去皮相关函数

        /// <summary>
        /// Four entries per Pressure or TH module: channel number, enable flag, tare value and the
        /// tare unit Id held in the module info.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelTare(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        NngModuleInfo nngModuleInfo = null;
                        if (item.Module.ModuleCategory == ModuleCategory.Pressure)
                        {
                            var pressureModule = (TelveriaPressureModule)item.Module;
                            nngModuleInfo = PressureModuleToNngModuleInfo(pressureModule);
                        }
                        else if (item.Module.ModuleCategory == ModuleCategory.TH)
                        {
                            var thModule = (HTModule)item.Module;
                            nngModuleInfo = HTModuleToNngModuleInfo(thModule);
                        }
                        else
                        {
                            continue;
                        }

                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        var tare = nngModuleInfo.Channel.ModuleParameters.Tare;
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(tare.Enable));
                        rsp.ResponseData.Add(tare.TareValue.ToString());
                        rsp.ResponseData.Add(tare.TareUnitId.ToString());

                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// [2] is the tare value and [3] the Id of the unit it is given in; an Id that
        /// Units.GetUnitById does not resolve returns IsOK false.
        /// </summary>
        public static NngRemoteResponse SetOnlineChannelTare(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }

                var nngTare = new NngTare()
                {
                    Enable = NngMgr.GetBooleanFromStr(request.CommandParameter[1]),
                };
                if (!double.TryParse(request.CommandParameter[2], out var tareValue))
                {
                    return rsp;
                }

                if (!int.TryParse(request.CommandParameter[3], out var tareUnitId))
                {
                    return rsp;
                }
                var unit = Units.GetUnitById(tareUnitId);
                if (unit == null)
                {
                    return rsp;
                }
                // The value is rescaled from the request's unit into the unit of the channel's
                // currently selected range, so SetTare always receives the tare in the channel's
                // own unit whatever unit the client used. Only the converted value is placed on
                // the NngTare here.
                nngTare.TareValue = Units.Convert(tareValue, unit, connection.Module.Channels[0].SelectedFunctionalItem.Range.Unit);
                if (!NngMgr.SetTare(connection.Module, nngTare))
                {
                    return rsp;
                }

            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            rsp.IsOK = true;
            return rsp;
        }
        #endregion

        #region 压力模块液压高度修正相关函数

        /// <summary>
        /// Only Pressure modules appear. Seven entries each: channel number, enable flag, a
        /// unit-system flag, height, density, gravity and temperature. The unit-system flag is the
        /// negation of IsMetric, so a metric setting is sent as false.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelPressureHCorrection(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        NngModuleInfo nngModuleInfo = null;
                        if (item.Module.ModuleCategory == ModuleCategory.Pressure)
                        {
                            var pressureModule = (TelveriaPressureModule)item.Module;
                            nngModuleInfo = PressureModuleToNngModuleInfo(pressureModule);
                        }
                        else
                        {
                            continue;
                        }

                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        NngHeightCorrection hCorrection = nngModuleInfo.Channel.ModuleParameters.HeightCorrection;
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(hCorrection.Enable));
                        rsp.ResponseData.Add(NngMgr.GetBooleanStr(!hCorrection.IsMetric));
                        rsp.ResponseData.Add(hCorrection.Height.ToString());
                        rsp.ResponseData.Add(hCorrection.Density.ToString());
                        rsp.ResponseData.Add(hCorrection.Gravity.ToString());
                        rsp.ResponseData.Add(hCorrection.Temperature.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        public static NngRemoteResponse SetOnlineChannelPressureHCorrection(NngRemoteRequest request)
        {
            NngRemoteResponse rsp = new() { IsOK = false };
            try
            {
                // Adds a category test to the lookup, so a TH module with the requested channel
                // number counts as not found and the request fails.
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && t.Module.ModuleCategory == ModuleCategory.Pressure && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return rsp;
                }

                // [2] is inverted back into IsMetric, undoing the negation in the getter, so
                // sending the getter's value back keeps the same unit system.
                var nngHCorrection = new NngHeightCorrection()
                {
                    Enable = NngMgr.GetBooleanFromStr(request.CommandParameter[1]),
                    IsMetric = !NngMgr.GetBooleanFromStr(request.CommandParameter[2]),
                };
                if (!double.TryParse(request.CommandParameter[3], out var height))
                {
                    return rsp;
                }
                nngHCorrection.Height = height;
                if (!double.TryParse(request.CommandParameter[4], out var density))
                {
                    return rsp;
                }
                nngHCorrection.Density = density;
                if (!double.TryParse(request.CommandParameter[5], out var gravity))
                {
                    return rsp;
                }
                nngHCorrection.Gravity = gravity;
                // All four numbers must parse before SetHeightCorrection runs; the first failure
                // returns without changing the module.
                if (!double.TryParse(request.CommandParameter[6], out var temperature))
                {
                    return rsp;
                }
                nngHCorrection.Temperature = temperature;
                if (!NngMgr.SetHeightCorrection(connection.Module, nngHCorrection))
                {
                    return rsp;
                }

            }
            catch (Exception ex)
            {
                rsp.Msg = ex.Message;
                return rsp;
            }
            rsp.IsOK = true;
            return rsp;
        }

        #endregion

        #region 扩展信息相关函数
        /// <summary>
        /// Pairs of channel number and the category name from the enum's ToString; Base modules are
        /// left out, while every other category is listed.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelModuleCategory(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        if (item.Module.ModuleCategory == ModuleCategory.Base)
                        {
                            continue;
                        }
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        rsp.ResponseData.Add(item.Module.ModuleCategory.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Variable-length records: channel number, serial number, software version text, module
        /// Id, the count N of functional items on the first channel, then four entries per item
        /// (lower range text, upper range text, unit Id, accuracy). A record holds 5 + 4N entries,
        /// so a module with two items adds 13, and a reader needs N to find where the next record
        /// starts.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelInfo(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        rsp.ResponseData.Add(item.Module.SN);
                        rsp.ResponseData.Add(item.Module.SWVersion.Text);
                        rsp.ResponseData.Add(item.Module.Id);
                        // Count() enumerates FunctionalItems here and the loop below enumerates it
                        // again; both passes must see the same items for N to match the entries
                        // that follow.
                        rsp.ResponseData.Add(item.Module.Channels[0].FunctionalItems.Count().ToString());
                        foreach (var funcItem in item.Module.Channels[0].FunctionalItems)
                        {
                            rsp.ResponseData.Add(funcItem.Range.LRVText);
                            rsp.ResponseData.Add(funcItem.Range.URVText);
                            rsp.ResponseData.Add(funcItem.Range.Unit.Id.ToString());
                            rsp.ResponseData.Add((funcItem.Range.Accuracy).ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Lists the checked extended-info tags per module: channel number, the count K of checked
        /// entries, then K tag values in ascending Tag order. The service's runtime type, not
        /// ModuleCategory, picks the live-data reader, and services of any other type are skipped
        /// before anything is added.
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelSupplementConfig(NngRemoteRequest request)
        {
            var rsp = new NngRemoteResponse();
            try
            {
                var connections = Modules.ModuleManager.Instance.GetServices();
                foreach (var item in connections)
                {
                    if (item.Module.IsOnline)
                    {
                        NngLiveData nngLiveData = null;
                        if (item is PMDirectConnectionService pmService)
                        {
                            nngLiveData = NngMgr.GetPMLiveData(pmService);
                        }
                        else if(item is HTMDirectConnectionService htmService)
                        {
                            nngLiveData = NngMgr.GetHTMLiveData(htmService);
                        }
                        else
                        {
                            continue;
                        }
                        rsp.ResponseData.Add(NngMgr.GetChannelNumber(item.Module.Name));
                        // The count is taken before sorting; order does not change it, and it
                        // equals the number of tags the loop below emits because both use IsCheck.
                        rsp.ResponseData.Add(nngLiveData.NngExtendInfos.Count(t => t.IsCheck).ToString());
                        // Sorts the live-data list in place by Tag, so the emitted order does not
                        // depend on the order GetPMLiveData or GetHTMLiveData produced.
                        nngLiveData.NngExtendInfos.Sort((x, y) => x.Tag.CompareTo(y.Tag));
                        foreach (var nngExtendInfo in nngLiveData.NngExtendInfos)
                        {
                            if (nngExtendInfo.IsCheck)
                            {
                                rsp.ResponseData.Add(NngMgr.GetEnumValueStr<ExtendInfoType>(nngExtendInfo.Tag));
                            }
                            
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                rsp.IsOK = false;
                rsp.Msg = ex.Message;
            }
            return rsp;
        }

        /// <summary>
        /// Expects [0] channel, [1] count K, then K extended-info type values in [2] through [1+K],
        /// matching the getter's record.
        /// </summary>
        public static NngRemoteResponse SetOnlineChannelSupplementConfig(NngRemoteRequest request)
        {
            NngRemoteResponse responceMsg = new() { IsOK = false };
            try
            {
                var connection = Modules.ModuleManager.Instance.GetServices().FirstOrDefault(t => t.Module.IsOnline && NngMgr.GetChannelNumber(t.Module.Name) == request.CommandParameter[0]);
                if (connection == null)
                {
                    return responceMsg;
                }
                if(!int.TryParse(request.CommandParameter[1], out var supplementConfigCount))
                {
                    return responceMsg;
                }
                // Guards the loop's indexing: with K = 3 at least five parameters are needed
                // (channel, count and three types), and extra trailing parameters are ignored. A
                // negative K passes this check, the loop runs zero times, and an empty list
                // reaches SetExtendInfo.
                if(request.CommandParameter.Count < 2 + supplementConfigCount)
                {
                    return responceMsg;
                }
                var extendInfoTypes = new List<string>();
                for (int i = 0; i < supplementConfigCount; i++)
                {
                    if(!Enum.TryParse<ExtendInfoType>(request.CommandParameter[2 + i], out var extendInfoType))
                    {
                        return responceMsg;
                    }
                    // Each accepted value is stored by its ToString form, so numeric text that
                    // matches a defined member is passed on as that member's name.
                    extendInfoTypes.Add(extendInfoType.ToString());
                }

                if (!NngMgr.SetExtendInfo(connection.Module, extendInfoTypes))
                {
                    return responceMsg;
                }
            }
            catch (Exception ex)
            {
                responceMsg.Msg = ex.Message;
                return responceMsg;
            }
            responceMsg.IsOK = true;
            return responceMsg;
        }
        #endregion

    }
}
