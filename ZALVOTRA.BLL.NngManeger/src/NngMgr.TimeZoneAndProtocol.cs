/*
 * Answers NNG request messages about time zone, RS232 settings, protocol selection, removable
 * drives and monitor count, and builds live-data snapshots of pressure modules. Most handlers
 * follow one pattern: create a reply model, fill it from UserConfigManager or MfrConfigManager
 * inside a try, and send it with NngService.Entity.RepSend under the request's method name in a
 * finally block, so the caller gets a reply even when reading or saving fails. The protocol
 * handlers pair the manufacturer instruction list, which decides which protocols exist and are
 * enabled, with the user protocol config, which holds the selection and per-protocol addresses.
 * The rounding helpers turn doubles into decimals so they can use decimal.Round, and they map NaN,
 * infinity and conversion failures to fixed results.
 */
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.ConfigCenter;

using System.Collections.Generic;
using ZALVOTRA.BLL.Modules;
using System.Diagnostics;
using ZALVOTRA.BLLCommon;
using ZALVOTRA.ConfigCenter.Config;
using System.Text;
using ZALVOTRA.ConfigCenter.Config.System;
using Obdalio.Business.PressureModule;
using System.Net.NetworkInformation;
using Obdalio.OS.DeviceDriver;
using Obdalio.OS.Network;
using System.Linq;
using Obdalio.Comm;
using System.IO;
using Obdalio.Core;
using Obdalio.Platform.Aaeon;
using Obdalio.Business;
using Obdalio.Business.ProcessFunctions;
using Obdalio.DotNetEx;
using Obdalio.Log;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {


        /// <summary>
        /// Replies with every configured time zone entry and the currently selected code; if
        /// copying fails, the reply carries IsOK false and the exception message, plus whatever
        /// entries were added before the failure.
        /// </summary>
        private static void GetTimeZoneList(NngCommMsg msg)
        {
            var setting = UserConfigManager.GetTimeZoneConfig();
            NngTimeZoneList reply = new NngTimeZoneList();
            try
            {
                // Key, UTC and Code are copied as they are, in the order the config stores them,
                // so the client sees the same order as the config.
                foreach (var o in setting.Settings)
                {
                    reply.TimeZoneList.Add(new NngTimeZone()
                    {
                        Key = o.Key,
                        UTC = o.UTC,
                        Code = o.Code
                    });
                }
                // The selection is sent as stored and is not checked against the list just built.
                reply.SelectCode = setting.Seleced;
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                // Sent from finally, so the client gets a reply on both success and failure.
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Applies the time zone to the operating system through tzutil before saving it, so the
        /// saved selection only changes when the command runs and exits with code zero.
        /// </summary>
        private static void SetTimeZone(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            var setting = UserConfigManager.GetTimeZoneConfig();
            try
            {
                var v = msg.GetNngModel<NngStringModel>();
                // This only changes the in-memory setting; it is persisted later, and only after
                // tzutil succeeds.
                setting.Seleced = v.StringValue;
                Process pc = new Process();
                pc.StartInfo.FileName = "tzutil.exe";
                // ArgumentList passes the zone name as a separate argument, so names containing
                // spaces reach tzutil as one value; a null name is passed as an empty argument.
                pc.StartInfo.ArgumentList.Add("/s");
                pc.StartInfo.ArgumentList.Add(v.StringValue ?? string.Empty);
                pc.StartInfo.UseShellExecute = false;
                pc.StartInfo.RedirectStandardOutput = true;
                pc.StartInfo.RedirectStandardError = true;
                pc.StartInfo.CreateNoWindow = true;
                // Output and error are redirected but never read; a non-zero exit code throws so a
                // rejected zone name is not saved and the reply reports failure.
                pc.Start();
                //等待进程退出
                pc.WaitForExit();
                int exitCode = pc.ExitCode;
                //关闭进程
                pc.Close();
                if (exitCode != 0)
                {
                    throw new InvalidOperationException("tzutil exit code " + exitCode);
                }


                // Runs only after a zero exit code, because a non-zero code throws above and skips
                // this save.
                UserConfigManager.SetTimeZoneConfig(setting);

                // Clears the cached TimeZoneInfo data so that local-time conversions in this
                // process pick up the zone that was just applied.
                TimeZoneInfo.ClearCachedData();
            }
            catch (Exception ex)
            {
                // The reply sent for a failure has no message; only IsOK is set to false.
                reply.IsOK = false;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }


        /// <summary>
        /// Copies baud rate, data bits, stop bits and parity from the saved RS232 config into the
        /// reply; if reading fails, the reply is sent with the model's defaults.
        /// </summary>
        private static void GetRS232(NngCommMsg msg)
        {
            NngRS232 reply = new NngRS232();
            try
            {
                var config = UserConfigManager.GetRS232Config();
                reply.BaudRate = config.BaudRate; // 波特率
                reply.DataBits = config.DataBits; // 数据位个数 
                reply.COMStopBits = config.COMStopBits; // 停止位
                reply.COMParity = config.COMParity;
            }
            catch (Exception ex)
            {

            }


            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Overwrites all four serial fields of the saved config with the request's values and
        /// saves it; the reply reports IsOK true only when both the parse and the save complete
        /// without throwing.
        /// </summary>
        private static void SetRS232(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var nng = msg.GetNngModel<NngRS232>();
                var config = UserConfigManager.GetRS232Config();
                config.BaudRate = nng.BaudRate; // 波特率
                config.DataBits = nng.DataBits; // 数据位个数 
                config.COMStopBits = nng.COMStopBits; // 停止位
                config.COMParity = nng.COMParity;
                UserConfigManager.SetRS232Config(config);
                reply.IsOK = true;
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Builds one entry per manufacturer instruction item, so a protocol the manufacturer
        /// config does not list never appears, even if user settings mention it.
        /// </summary>
        public static void GetProtocolList(NngCommMsg msg)
        {
            NngProtocolList pl = new NngProtocolList();
            try
            {
                var config = UserConfigManager.GetProtocolConfig();
                var mfr = MfrConfigManager.GetInstructionConfig();
                foreach (var item in mfr.Items)
                {
                    var piTmp = new NngProtocolInfo();
                    piTmp.Name = item.Name;
                    piTmp.Enable = item.Enable;
                    // Names are trimmed on both sides before comparing, so stray spaces in either
                    // config do not stop the selection from matching.
                    piTmp.IsSelected = (config?.Seleced.Trim() == piTmp.Name.Trim());
                    // Per-protocol user settings are optional: with no match, EnableSetting falls
                    // back to false and Address to an empty string.
                    var para = config?.Settings?.FirstOrDefault(o => o.Name.Trim() == item.Name.Trim());
                    piTmp.EnableSetting = para?.EnableSetting ?? false;
                    piTmp.Address = para?.Address ?? string.Empty;
                    pl.ProtocolList.Add(piTmp);
                }
            }
            catch
            {

            }
            finally
            {
                // If an exception occurs partway through, the list sent holds only the entries
                // built before it.
                NngService.Entity.RepSend(msg.GetMethodName(), pl);
            }
        }
        /// <summary>
        /// Accepts a selection only when the name, after trimming, matches a manufacturer item
        /// whose Enable is true; an unknown or disabled name saves nothing and the reply reports
        /// failure.
        /// </summary>
        public static void SetProtocol(NngCommMsg msg)
        {
            bool isOk = false;
            try
            {
                var para = msg.GetNngModel<NngProtocolInfo>();
                var i_config = MfrConfigManager.GetInstructionConfig();
                var p_config = UserConfigManager.GetProtocolConfig();
                var selectConfig = i_config.Items.FirstOrDefault(o => o.Name.Trim() == para.Name.Trim());
                if (selectConfig != null && selectConfig.Enable == true)
                {
                    // The stored selection takes the manufacturer's spelling of the name, not the
                    // request's, so later trimmed comparisons match against the canonical entry.
                    p_config.Seleced = selectConfig.Name;
                    UserConfigManager.SetProtocolConfig(p_config);
                    // When EnableSetting is set, the address is copied onto the matching user
                    // setting and the config is saved a second time; if no setting matches, the
                    // second save writes the same data again.
                    if (para.EnableSetting)
                    {
                        var setting = p_config?.Settings?.FirstOrDefault(o => o.Name.Trim() == para.Name.Trim());
                        if (setting != null)
                        {
                            // Only Address is updated here; the stored EnableSetting flag of that
                            // setting is not changed by this request.
                            setting.Address = para.Address;
                        }
                        UserConfigManager.SetProtocolConfig(p_config);
                    }
                    isOk = true;
                }

            }
            catch
            {
                isOk = false;
            }
            finally
            {
                // The reply is built in finally from the isOk flag, so every path, including
                // exceptions, sends exactly one reply.
                NngReplyMsg rep = new NngReplyMsg();
                rep.IsOK = isOk;
                NngService.Entity.RepSend(msg.GetMethodName(), rep);
            }
        }

        /// <summary>
        /// Reports the currently selected protocol, with its DLL path taken from the manufacturer
        /// entry and its address options taken from the user settings.
        /// </summary>
        private static void GetProtocol(NngCommMsg msg)
        {
            NngProtocolInfo pi = new NngProtocolInfo();
            try
            {
                var pConfig = UserConfigManager.GetProtocolConfig();
                var mfr = MfrConfigManager.GetInstructionConfig();
                var item = mfr.Items.FirstOrDefault(o => o.Name.Trim() == pConfig.Seleced.Trim());
                if (item == null)
                {
                    // When no entry matches, the name falls back to SCPI and the DLL path is taken
                    // from the SCPI manufacturer entry, if one exists.
                    pi.Name = "SCPI";
                    pi.DllPath = mfr.Items.FirstOrDefault(o => o.Name.Trim() == pi.Name)?.Dll;
                }
                else
                {
                    pi.Name = item.Name;
                    // EnableSetting falls back to false and Address to an empty string when no
                    // user setting has the selected name.
                    pi.EnableSetting = pConfig?.Settings?.FirstOrDefault(o => o.Name.Trim() == item.Name.Trim())?.EnableSetting ?? false;
                    pi.Address = pConfig?.Settings?.FirstOrDefault(o => o.Name.Trim() == pConfig.Seleced.Trim())?.Address ?? string.Empty;
                    pi.DllPath = item.Dll;
                }

            }
            catch
            {

            }
            finally
            {
                // On an exception the reply may be partly filled, or may keep the model's defaults
                // if the failure happened before any field was set.
                NngService.Entity.RepSend(msg.GetMethodName(), pi);
            }
        }

        /// <summary>
        /// 检查该网关是否已经被使用
        /// </summary>
        /// <param name="orderGateWay"></param>
        /// <returns></returns>
        public static bool CheckGateWayIsUsed(string orderGateWay)
        {
            NetworkInterface[] nic = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nic)
            {
                IPInterfaceProperties ippro = ni.GetIPProperties();
                string gateWay = ippro.GatewayAddresses?.FirstOrDefault()?.Address.ToString();

                // Interfaces without a gateway are skipped, so a null or empty orderGateWay never
                // matches and the method returns false.
                if (!string.IsNullOrEmpty(gateWay) && gateWay == orderGateWay)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Lists removable drives sorted by name and joined with semicolons, for example "E:\;F:\";
        /// when no removable drive is present the reply holds an empty string.
        /// </summary>
        private static void GetUDiskList(NngCommMsg msg)
        {
            NngStringModel reply = new NngStringModel();
            var diskNameList = new List<string>();
            DriveInfo.GetDrives()
                .Where(o=>o.DriveType == DriveType.Removable)
                .OrderBy(o=>o.Name).ToList().ForEach(o =>
            {
                diskNameList.Add(o.Name);
            });
            reply.StringValue = string.Join(";", diskNameList);
            NngService.Entity.RepSend(msg.GetMethodName(), reply);
        }

        /// <summary>
        /// Rounds by converting to decimal and back, so it rounds the decimal form of the value
        /// rather than the binary double. NaN is returned unchanged, and a value that decimal
        /// cannot hold, such as infinity or anything too large, makes the conversion throw, so the
        /// input is returned as it was.
        /// </summary>
        public static double RoundDouble(double gValue, int gDigits)
        {
            if (double.IsNaN(gValue))
                return gValue;
            double result_value = gValue;
            try
            {
                result_value = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
            }
            catch
            {
                result_value = gValue;
            }

            return result_value;
        }
        /// <summary>
        /// Non-negative digit counts use decimal.Round, which rounds midpoints to even: 1.25 to one
        /// digit gives 1.2, and 1.35 gives 1.4. On any exception the input value is returned.
        /// </summary>
        public static decimal RoundDecimal(decimal gValue, int gDigits)
        {
            decimal result_value = gValue;
            try
            {
                // A negative digit count rounds to the left of the point: for -2, 1234.5 becomes
                // 12.345, then 12, then 1200.
                if (gDigits < 0)
                {
                    // 往前算数
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits));
                    // Midpoints round to even here as well: for -1, 45 becomes 4.5, then 4, then
                    // 40.
                    gValue = decimal.Round(gValue, 0);
                    result_value = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                }
                else
                {
                    result_value = Decimal.Round(gValue, gDigits);
                }
            }
            catch
            {
                result_value = gValue;
            }

            return result_value;
        }
        /// <summary>
        /// Returns an empty string for NaN, "-OL" or "+OL" for negative or positive infinity, and
        /// an empty string if the value cannot be converted to decimal; every other value is passed
        /// to the decimal overload.
        /// </summary>
        public static string Round(double gValue, int gDigits)
        {
            string result_value = "";
            if (double.IsNaN(gValue))
                return result_value;
            try
            {
                if (double.IsInfinity(gValue))
                {
                    return double.IsNegativeInfinity(gValue) ? "-OL" : "+OL";
                }
                else
                {
                    result_value = Round(Convert.ToDecimal(gValue), gDigits);
                }
            }
            catch
            {
                result_value = "";
            }
            return result_value;
        }

        /// <summary>
        /// 四舍五入
        /// </summary>
        /// <param name="gValue">数值</param>
        /// <param name="gDigits">小数位数</param>
        /// <returns></returns>
        public static string Round(decimal gValue, int gDigits)
        {
            string result_value = "";
            try
            {
                // Same left-of-point rounding as RoundDecimal, but formatted with no decimals: for
                // -1, 47.6 gives 4.76, then 5, then 50, shown as "50".
                if (gDigits < 0)
                {
                    // 往前算数
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits));
                    // decimal.Round rounds midpoints to even, so for -1, 25 becomes 2.5, then 2,
                    // and is shown as "20".
                    gValue = decimal.Round(gValue, 0);
                    gValue = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                    result_value = gValue.ToString("F0");
                }
                else
                {
                    gValue = Decimal.Round(gValue, gDigits);
                    // The format always shows exactly gDigits decimals, padding with zeros: 3.1
                    // rounded to two digits is shown as "3.10".
                    result_value = gValue.ToString("F" + gDigits.ToString());
                }
            }
            catch
            {
                result_value = "";
            }
            return result_value;
        }

        /// <summary>
        /// Copies every adapter, DHCP and static address field one to one from the network driver's
        /// model into the NNG message model.
        /// </summary>
        private static NngEthernet ConvertNngEthernet(EthernetClass ethernet)
        {
            NngEthernet nngEthernet = new NngEthernet();

            nngEthernet.AdapterName = ethernet.AdapterName;
            nngEthernet.PhysicalAddress = ethernet.PhysicalAddress;
            nngEthernet.IPEnabled = ethernet.IPEnabled;
            nngEthernet.DhcpEnabled = ethernet.DhcpEnabled;
            nngEthernet.DhcpIpAddress = ethernet.DhcpIpAddress;
            nngEthernet.DhcpSubnetMask = ethernet.DhcpSubnetMask;
            nngEthernet.DhcpGateway = ethernet.DhcpGateway;
            nngEthernet.IpAddress = ethernet.IpAddress;
            nngEthernet.SubnetMask = ethernet.SubnetMask;
            nngEthernet.Gateway = ethernet.Gateway;
            nngEthernet.AdapterEnabled = ethernet.AdapterEnabled;

            return nngEthernet;
        }

        /// <summary>
        /// 获取设备显示器数量
        /// </summary>
        /// <param name="msg"></param>
        public static void GetDeviceMonitorCount(NngCommMsg msg)
        {
            int retValue = -1;
            NngStringModel model = new NngStringModel();
            try
            {
                retValue = DeviceSetup.GetMonitorNumber();
                model.StringValue = retValue.ToString();
            }
            catch (Exception ex)
            {
            }

            NngService.Entity.RepSend(msg.GetMethodName(), model);
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static NngLiveData GetPMLiveData(PMDirectConnectionService service)
        {
            var productconfig = MfrConfigManager.GetProductFeatureConfig();
            ConfigCenter.Config.ServiceConfig serviceconfig = ConfigCenter.UserConfigManager.GetServiceConfig();

            // CalibrationValue is NaN when the selected item has no Filter function, while
            // FilterValue falls back to 0. PType is mapped by enum name, so Enum.Parse throws if
            // the module's pressure type has no NngPressureType member of the same name. Zeroing
            // is offered for every type except Absolute. Changing the type needs product support,
            // an ATM setting mode other than NotAdjustable, and a module that is not acting as the
            // system ATM.
            NngLiveData liveData = new NngLiveData()
            {
                Id = service.PModule.Id,
                Name = service.PModule.Name,
                IsOnline = service.PModule.IsOnline,
                PortName = service.PModule.CommParams.Dispatcher.Client.Name,
                Value = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value,
                CalibrationValue = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.Value ?? double.NaN,
                ValueText = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.ValueText,
                FilterValue = service.PModule.Channel.SelectedPressureFunctionalItem?.FuncMgr?.GetProcessFunction<Filter>()?.TargetVar.Value ?? default,
                Decimals = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Decimals,
                Digits = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Digits,
                UnitID = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Id,
                UnitName = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Name,
                UnitText = serviceconfig.IsPressureTypeDisplayFullName ? service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Name : service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText,
                RangeText = service.PModule.Channel.SelectedFunctionalItem.RangeTextWithoutUnit + " " + (serviceconfig.IsPressureTypeDisplayFullName ? service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit.Name : service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.UnitText),
                IsAutoRange = service.PModule.Channel.IsAutoRangeEnabled,
                PType = Enum.Parse<NngPressureType>(service.PModule.Channel.SelectedPressureFunctionalItem.PType.ToString()),
                IsPressureTypeDisplayFullName = serviceconfig.IsPressureTypeDisplayFullName,
                EnableZero = Enum.Parse<NngPressureType>(service.PModule.Channel.SelectedPressureFunctionalItem.PType.ToString()) != NngPressureType.Absolute,
                EnableSetPType = (productconfig.IsSupportPressureTypeChange && serviceconfig.ATMSettingMode != ATMSettingType.NotAdjustable && service.PModule.AsSystemATM == false),
                AsSystemATM = service.PModule.AsSystemATM,
                IsStabled = service.PModule.Channel.SelectedPressureFunctionalItem.IsStabled,
                IsOverRange = service.PModule.Channel.SelectedPressureFunctionalItem.IsOverRange,
            };





            int maxdigits = service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.MaxDigits;
            // Inner modules look up their saved config by Name and others by SN, together with the
            // selected item's inner range text; the config's AuxiliaryInfo list decides which
            // extra values are marked as checked.
            var cfg = UserConfigManager.GetPressureModuleConfig(service.PModule.IsInnerModule ? service.PModule.Name : service.PModule.SN, service.PModule.Channel.GetSelectFunctionItemInnerRangeText());
            #region 额外信息ATM
            liveData.NngExtendInfos = new List<NngExtendInfo>();
            var ps = service.PModule.Channel.SelectedPressureFunctionalItem?.Statistics;
            // The five extra values (Max, RateMax, Min, Tare, Avg) are added only when the
            // selected pressure item exposes statistics; without statistics NngExtendInfos stays
            // an empty list. Each value is formatted with the live value's Digits, Decimals and
            // MaxDigits.
            if (ps != null)
            {

                var personalizationConfig = ConfigCenter.UserConfigManager.GetPersonalizationConfig();
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.Max,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = XConvert.ToString(ps.MaxValue, liveData.Digits, liveData.Decimals, maxdigits),
                    IsCheck = cfg.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Max.ToString()),

                });
                // The change rate is converted from per-second into the user's chosen rate unit.
                // Its unit label joins the pressure unit text with the rate unit name after every
                // "1" is removed from that name.
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.RateMax,
                    UnitId = personalizationConfig.RUnit.Id,
                    Unit = liveData.UnitText.Trim() + personalizationConfig.RUnit.Name.Replace("1", ""),
                    Value = XConvert.ToString(Units.Convert(ps.ChangeRate, RateUnit._1_s, personalizationConfig.RUnit), liveData.Digits, liveData.Decimals, maxdigits),
                    IsCheck = cfg.AuxiliaryInfo.Exists(o => o == ExtendInfoType.RateMax.ToString()),

                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.Min,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = XConvert.ToString(ps.MinValue, liveData.Digits, liveData.Decimals, maxdigits),
                    IsCheck = cfg.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Min.ToString()),
                });
                // The tare value is converted from the statistics' own unit into the unit
                // currently shown, so it matches the other values in the list.
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.Tare,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = XConvert.ToString(Obdalio.Core.Unit.Convert(ps.TareValue, ps.Unit, service.PModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Unit), liveData.Digits, liveData.Decimals, maxdigits),
                    IsCheck = cfg.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Tare.ToString()),
                });
                liveData.NngExtendInfos.Add(new NngExtendInfo
                {
                    Tag = ExtendInfoType.Avg,
                    UnitId = liveData.UnitID,
                    Unit = liveData.UnitText.Trim() ?? "",
                    Value = XConvert.ToString(ps.Average, liveData.Digits, liveData.Decimals, maxdigits),
                    IsCheck = cfg.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Avg.ToString()),
                });
            }
            #endregion
            liveData.MType = service.PModule.Channel.Signal;
            // Each Enable flag is read from the selected item's process-function config. The
            // height correction value and its unit text are null when that item has no
            // HeightCorrection function.
            liveData.StabilityEnable = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetStabilityConfig().Enable;
            liveData.TareEnable = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetTareConfig().Enable;
            liveData.HeightCorrectionEnable = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetHeightCorrectionConfig().Enable;
            liveData.HeightCorrectionValue = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.GetCorrectionValue();
            liveData.HeightCorrectionUnitText = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.GetProcessFunction<HeightCorrection>()?.Unit.ToString();
            liveData.FilterEnable = service.PModule.Channel.SelectedFunctionalItem.FuncMgr.configHelper.GetFilterConfig().Enable;
            liveData.Channel.selectIndex = service.PModule.Channel.SelectedFunctionalIndex;
            liveData.Channel.UnionLRV = service.PModule.Channel.UnionRange.LRV;
            liveData.Channel.UnionURV = service.PModule.Channel.UnionRange.URV;
            // One entry is added for each functional item of the channel, not only the selected
            // one; selectIndex tells the client which of them is active.
            foreach (var item in service.PModule.Channel.FunctionalItems)
            {

                var functionItem = new LiveDataFuncitonItem();
                var unitText = serviceconfig.IsPressureTypeDisplayFullName ? item.VarMgr.Ref.PV.Unit.Name : item.VarMgr.Ref.PV.UnitText;
                functionItem.RangeText = item.Range.RangeTextWithoutUnit + " " + unitText;
                functionItem.URV = item.Range.URV;
                functionItem.LRV = item.Range.LRV;

                liveData.Channel.FunctionItems.Add(functionItem);
            }
            return liveData;
        }

    }
}
