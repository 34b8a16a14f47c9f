/*
 * Handles settings requests for a device: wired network addressing, Wi-Fi radio state, scanning
 * and connections, language lists, date and time formats, the system clock, sound toggles,
 * low-power timeouts and the time zone. Each handler decodes its request model from the
 * NngCommMsg, does its work inside a try block, and sends its reply from a finally block through
 * Entity.RepSend, keyed by the request's method name and serialized with MessagePack, so an
 * exception inside the try still produces a reply. Failures are reported by setting IsOK to false,
 * in most handlers together with the exception text in Msg. Language settings are stored in both
 * the manufacturer product feature config and the user personalization config. The Wi-Fi handlers
 * build a new Wifi object on every call.
 */
using Microsoft.Win32;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Obdalio.OS;
using Obdalio.OS.Native;
using Obdalio.OS.Network;
using Obdalio.OS.WIFI.Win_32;
using Obdalio.OS.WIFI.Win_32.Interop;
using Obdalio.OS.WLAN;
using static ZALVOTRA.BLL.Nng.NngService;
using Obdalio.Comm;
using Obdalio.OS.WIFI;
using Obdalio.Platform.Aaeon;

namespace ZALVOTRA.BLL.NngManeger
{
    /// <summary>
    /// Nng 管理器
    /// </summary>
    public partial class NngMgr
    {
        #region private 设备相关
        /// <summary>
        /// 设置以太网
        /// </summary>
        /// <param name="msg"></param>
        private static async void SetEthernetAsync(NngCommMsg msg)
        {
            // Default reply. When DHCP is selected, only SetDHCPEnabled(true) runs, so the reply
            // goes back exactly as constructed here; only the static-address path replaces it with
            // the state read back from the adapter.
            NngEthernet replayMsg = new NngEthernet();

            try
            {

                // The requested adapter name must equal one of the listed ethernet adapter names
                // by plain string equality. If it matches none, the reply carries " Ethernet Id
                // Error".
                var networkList = NetWorkUtil.GetEthernetAdapterList();
                NngSetEthernet Model = msg.GetNngModel<NngSetEthernet>();
                if (networkList.Exists(o => o == Model.AdapterName))
                {
                    EthernetClass ethernetClass = new EthernetClass(Model.AdapterName);
                    // The DHCP flag is written first in both modes. With DHCP on, nothing else is
                    // written and the adapter is not restarted.
                    ethernetClass.SetDHCPEnabled(Model.IsSelectedDHCP);
                    if (!Model.IsSelectedDHCP)
                    {
                        ethernetClass.SetIpAddress(Model.IpAddress);
                        ethernetClass.SetSubnetMask(Model.SubnetMask);


                        // The gateway is written on this first pass only when CheckGateWayIsUsed
                        // returns false for it. The recovery loop below writes it unconditionally.
                        if (!CheckGateWayIsUsed(Model.GateWay))
                        {
                            ethernetClass.SetDefaultGateway(Model.GateWay);
                        }
                        // Flushing HKLM commits the registry writes made by the setters to disk
                        // before the adapter is checked.
                        Registry.LocalMachine.Flush();

                        // The pause gives the adapter 3 s before IpAddress and SubnetMask are read
                        // back from ethernetClass and compared with the request.
                        await Task.Delay(3000);

                        // This path runs when the address or mask did not take effect. It also
                        // runs when a gateway was given and is not reported as in use.
                        if (!(ethernetClass.IpAddress == Model.IpAddress && ethernetClass.SubnetMask == Model.SubnetMask) || !string.IsNullOrEmpty(Model.GateWay) && !CheckGateWayIsUsed(Model.GateWay))
                        {
                            // Recovery path: DHCP is switched on and then off again, each step
                            // followed by a 3 s pause, before the static values are rewritten.
                            // Together with the first wait, this adds 9 s before the retry loop
                            // starts.
                            ethernetClass.SetDHCPEnabled(true);
                            await Task.Delay(3000);
                            ethernetClass.SetDHCPEnabled(false);
                            await Task.Delay(3000);

                            // Up to three attempts. Each attempt writes address, mask and gateway,
                            // flushes, waits 3 s, and stops early when address, mask and the
                            // gateway check all succeed. Because break comes before the decrement,
                            // success on the second attempt leaves retryCount at 2. Only three
                            // failed attempts bring it to 0. In the worst case the loop adds 9 s.
                            int retryCount = 3;
                            while (retryCount > 0)
                            {
                                ethernetClass.SetIpAddress(Model.IpAddress);
                                ethernetClass.SetSubnetMask(Model.SubnetMask);
                                ethernetClass.SetDefaultGateway(Model.GateWay);
                                Registry.LocalMachine.Flush();

                                await Task.Delay(3000);

                                if (ethernetClass.IpAddress == Model.IpAddress && ethernetClass.SubnetMask == Model.SubnetMask && CheckGateWayIsUsed(Model.GateWay))
                                {
                                    break;
                                }

                                retryCount--;
                            }


                            // A count of zero means every attempt failed. The exception is caught
                            // below and turned into a failure reply carrying the default exception
                            // message.
                            if (retryCount == 0)
                            {
                                throw new Exception();
                            }
                        }

                        // The adapter restart is tried twice. Only a second consecutive false
                        // result is treated as failure.
                        if (!ethernetClass.RestartAdapter())
                        {
                            if (!ethernetClass.RestartAdapter())
                            {
                                throw new Exception();
                            }
                        }

                        // A new EthernetClass is built for the same adapter after the restart, and
                        // its values become the reply. The reply therefore shows the settings read
                        // after the restart, not the requested ones.
                        ethernetClass = new EthernetClass(Model.AdapterName);

                        replayMsg = ConvertNngEthernet(ethernetClass);


                    }
                }
                else
                {
                    replayMsg.IsOK = false;
                    replayMsg.Msg = " Ethernet Id Error";

                }
                // Returning from inside the try still runs the finally block, so exactly one reply
                // is sent on the success path and on the unknown-adapter path.
                return;
            }
            catch (Exception ex)
            {
                replayMsg.IsOK = false;
                replayMsg.Msg = ex.Message;
                return;
            }
            finally
            {
                // Because the awaits are inside the try, this reply goes out only after every
                // delay, retry and restart has finished. Worst case: 3 s, plus 6 s of DHCP
                // toggling, plus 9 s of retries, plus the restarts.
                Entity.RepSend(msg.GetMethodName(), replayMsg, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 打开或者关闭wifi
        /// </summary>
        /// <param name="msg"></param>
        private static void WlanTurnOnOrOff(NngCommMsg msg)
        {
            // IsOK is taken directly from the WlanManager result for the interface whose GUID is
            // given in the request.
            NngWifi model = new NngWifi();
            try
            {
                NngSetWlanTurnOn Model = msg.GetNngModel<NngSetWlanTurnOn>();

                if (Model.State)
                {
                    // The GUID text is parsed with new Guid(string). A null or malformed value
                    // throws, and the exception message is reported in Msg.
                    model.IsOK = WlanManager.Instance.WlanTurnOn(new Guid(Model.Guid));
                }
                else
                {
                    model.IsOK = WlanManager.Instance.WlanTurnOff(new Guid(Model.Guid));
                }
            }
            catch (Exception e)
            {
                model.IsOK = false;
                model.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), model, SerializeType.MessagePack);
            }
        }

        /// <summary>
        ///  获取所有热点
        /// </summary>
        /// <param name="msg"></param>
        private static void GetWlanPoints(NngCommMsg msg)
        {
            NngWlanPoints res = new NngWlanPoints();
            try
            {
                List<NngWlanPoint> wlanPoints = new List<NngWlanPoint>();
                // The whole scan-and-read sequence runs three times, each time with a new Wifi
                // object. Results from all passes are merged into one list.
                for (int i = 0; i < 3; i++)
                {
                    var wifi = new Wifi();
                    // Each interface GUID is formatted in braced upper-case form, such as
                    // "{0A1B...}", before being compared with WlanInterfaceGuid. The match only
                    // succeeds if WlanInterfaceGuid uses the same form.
                    if (!string.IsNullOrEmpty(wifi?.WlanInterfaceGuid))
                    {
                        WlanInterface? wlanInterface = wifi?.WlanInterfaces?.FirstOrDefault(w => w.InterfaceGuid.ToString("B").ToUpper() == wifi.WlanInterfaceGuid!);

                        if (wlanInterface != null)
                        {
                            // The available-network list is read immediately after Scan is
                            // requested, with no wait between the two calls. Networks found by
                            // this scan may therefore only appear in a later pass.
                            wlanInterface.Scan();
                            var availableNetworks = wlanInterface.GetAvailableNetworkList(WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles);

                            if (availableNetworks != null)
                            {
                                foreach (var network in availableNetworks)
                                {

                                    // The SSID bytes are decoded as UTF-8 and every NUL character
                                    // is removed, so zero padding after the name does not become
                                    // part of it.
                                    var wifiName = Encoding.UTF8.GetString(network.dot11Ssid.SSID).Replace("\0", "");
                                    // Entries whose decoded name is empty are not listed.
                                    if (string.IsNullOrEmpty(wifiName))
                                    {
                                        continue;
                                    }

                                    // A name already collected, whether earlier in this list or in
                                    // an earlier pass, is skipped. The first entry's signal
                                    // quality and flags are the ones kept.
                                    if (wlanPoints.Exists(o => o.WIFIName == wifiName))
                                    {
                                        continue;
                                    }
                                    var wlanPoint = new NngWlanPoint();
                                    wlanPoint.WIFIName = wifiName;
                                    wlanPoint.SignalStrength = network.wlanSignalQuality;
                                    // IsConnecting and HasProfile are single-bit tests on the
                                    // network's flags. IsPasswordRequired mirrors the
                                    // securityEnabled field.
                                    wlanPoint.IsConnecting = (network.flags & WlanAvailableNetworkFlags.Connected) == WlanAvailableNetworkFlags.Connected;
                                    wlanPoint.HasProfile = (network.flags & WlanAvailableNetworkFlags.HasProfile) == WlanAvailableNetworkFlags.HasProfile;
                                    wlanPoint.IsPasswordRequired = network.securityEnabled;
                                    wlanPoints.Add(wlanPoint);
                                }
                            }

                        }

                    }
                }

                // Connected networks come first (true sorts above false in descending order), then
                // networks by signal quality, highest first. For example, a connected network at
                // 40 precedes an unconnected one at 90, which precedes one at 70.
                wlanPoints = wlanPoints.OrderByDescending(p => p.IsConnecting).ThenByDescending(p => p.SignalStrength).ToList();
                res.WlanPoints = wlanPoints;

            }
            catch (Exception e)
            {
                // WlanPoints is assigned only after all passes finish, so points collected before
                // an exception are not sent.
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        ///  扫描热点
        /// </summary>
        /// <param name="msg"></param>
        private static void ScanWlanPoints(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var wifi = new Wifi();
                // Uses the same interface lookup as GetWlanPoints but only requests a scan; no
                // networks are returned. If no interface matches, nothing is scanned and no error
                // is set.
                if (!string.IsNullOrEmpty(wifi?.WlanInterfaceGuid))
                {
                    WlanInterface? wlanInterface = wifi?.WlanInterfaces?.FirstOrDefault(w => w.InterfaceGuid.ToString("B").ToUpper() == wifi.WlanInterfaceGuid!);
                    wlanInterface?.Scan();
                }
            }
            catch (Exception e)
            {
                res.IsOK = false;
                // This handler puts the full exception text, including the stack trace, into Msg,
                // unlike the handlers that use only Message.
                res.Msg = e.ToString();
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        ///  断开连接
        /// </summary>
        /// <param name="msg"></param>
        private static void DisConnectPoint(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var wifi = new Wifi();
                var paras = msg.GetNngModel<NngSetUpParameters>();
                // The first access point whose Name equals the "Name" parameter is used. If none
                // matches, nothing is disconnected and no error is set.
                AccessPoint? accessPoint = wifi?.GetAccessPoints().FirstOrDefault(o => o.Name == paras.Parameters["Name"]);
                if(accessPoint != null)
                {
                    accessPoint.DisConnect();
                }


            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.ToString();
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        ///  忘记密码
        /// </summary>
        /// <param name="msg"></param>
        private static void DeleteProfilePoint(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var wifi = new Wifi();
                var paras = msg.GetNngModel<NngSetUpParameters>();
                // Same name lookup as DisConnectPoint. The match's stored profile is deleted; if
                // nothing matches, the reply carries no error.
                AccessPoint? accessPoint = wifi?.GetAccessPoints().FirstOrDefault(o => o.Name == paras.Parameters["Name"]);
                if (accessPoint != null)
                {
                    accessPoint.DeleteProfile();
                }


            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        ///  连接热点
        /// </summary>
        /// <param name="msg"></param>
        private static void ConnectPoint(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var wifi = new Wifi();
                var paras = msg.GetNngModel<NngSetUpParameters>();
                AccessPoint? accessPoint = wifi?.GetAccessPoints().FirstOrDefault(o => o.Name == paras.Parameters["Name"]);
                if (accessPoint != null)
                {
                    // Domain, user name and password are filled in only when a non-empty
                    // "Password" parameter is given. Otherwise the request is sent as constructed
                    // from the access point alone.
                    AuthRequest req = new AuthRequest(accessPoint);
                    if (!string.IsNullOrEmpty(paras.Parameters["Password"]))
                    {
                        req.Domain = string.Empty;
                        req.Username = string.Empty;
                        req.Password = paras.Parameters["Password"];
                    }
                    // The reply's IsOK is the boolean result returned by Connect.
                    res.IsOK = accessPoint.Connect(req, false, 5000);
                    if (res.IsOK)
                    {
                        ;
                    }
                    else
                    {
                        // After a failed connect, the access point's profile is deleted.
                        accessPoint.DeleteProfile();
                    }
                }
                else
                {
                    // No access point matched the "Name" parameter.
                    res.IsOK = false;
                    res.Msg = " Point Error ";
                }

            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// 获取日期时间格式
        /// </summary>
        /// <param name="msg"></param>
        private static void GetDateTimeFormat(NngCommMsg msg)
        {
            NngDateTimeFormat res = new NngDateTimeFormat();
            try
            {
                // Returns the three format fields exactly as stored in the personalization config.
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                res.DateFormat = personalizationConfig.DateFormat;
                res.TimeFormat = personalizationConfig.TimeFormat;
                res.DateSeparator = personalizationConfig.DateSeparator;

            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 获取语言配置
        /// </summary>
        /// <param name="msg"></param>
        private static void GetSystemLanguage(NngCommMsg msg)
        {
            NngLanguage res = new NngLanguage();
            try
            {
                var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                // The product feature config takes precedence. When its language is empty, the
                // personalization language is returned and also copied into the product feature
                // config, so later calls take the else branch. Exceptions set only IsOK, with no
                // Msg.
                if (string.IsNullOrEmpty(productFeatureConfig.Language))
                {
                    var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                    res.Language = personalizationConfig.Language;
                    productFeatureConfig.Language = personalizationConfig.Language;
                    MfrConfigManager.SetProductFeatureConfig(productFeatureConfig);
                }
                else
                {
                    res.Language = productFeatureConfig.Language;
                }
            }
            catch (Exception)
            {
                res.IsOK = false;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置语言配置
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemLanguage(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngLanguage>();
                var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                // The requested language must appear in the configured Languages list by exact
                // string match. Otherwise IsOK is false, and the early return still sends the
                // reply from the finally block.
                if (!productFeatureConfig.Languages.Contains(paras.Language))
                {
                    res.IsOK = false;
                    return ;
                }
                // The product feature config is saved before the personalization config. If the
                // second save throws, the first change has already been stored.
                productFeatureConfig.Language = paras.Language;
                MfrConfigManager.SetProductFeatureConfig(productFeatureConfig);


                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                personalizationConfig.Language = paras.Language;
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception)
            {
                res.IsOK = false;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 获取语言配置列表
        /// </summary>
        /// <param name="msg"></param>
        private static void GetSystemLanguageConfig(NngCommMsg msg)
        {
            NngLanguages res = new NngLanguages();
            try
            {
                var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                // The list is joined with commas, e.g. ["en","de"] becomes "en,de", which is the
                // form SetSystemLanguageConfig splits.
                res.Languages = string.Join(',', productFeatureConfig.Languages);
            }
            catch (Exception)
            {
                res.IsOK = false;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置语言配置列表
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemLanguageConfig(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngLanguages>();
                var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                // The list is split on commas without trimming, so "en, de" stores "en" and " de",
                // and a later SetSystemLanguage("de") is rejected. An empty string stores a list
                // holding one empty entry.
                productFeatureConfig.Languages = paras.Languages.Split(",").ToList();
                MfrConfigManager.SetProductFeatureConfig(productFeatureConfig);
            }
            catch (Exception)
            {
                res.IsOK = false;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置日期时间格式
        /// </summary>
        /// <param name="msg"></param>
        private static void SetDateTimeFormat(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngDateTimeFormat>();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                // All three format fields are overwritten from the request together and then
                // saved.
                personalizationConfig.DateFormat = paras.DateFormat;
                personalizationConfig.TimeFormat = paras.TimeFormat;
                personalizationConfig.DateSeparator = paras.DateSeparator;
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemTime(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSystemTime>();
                // Starts from the current local date and time and replaces only the hour, minute
                // and second, so the date is kept. The ushort casts wrap negative inputs, e.g. -1
                // becomes 65535.
                SystemTime tStru = TimeUtil.DateTime2SystemTime(DateTime.Now);
                tStru.hour = (ushort)(paras.Hour);
                tStru.minute = (ushort)paras.Minute;
                tStru.second = (ushort)paras.Second;

                var t = TimeUtil.SystemTime2DateTime(tStru);

                // The local clock is set from the modified structure.
                TimeUtil.SetLocalTime(tStru);
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置系统日期
        /// </summary>
        /// <param name="msg"></param>
        private static void SetSystemDate(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSystemDate>();
                // Starts from the current local date and time and replaces only year, month and
                // day, so the time of day is kept. The ushort casts wrap negative inputs in the
                // same way.
                SystemTime tStru = TimeUtil.DateTime2SystemTime(DateTime.Now);
                tStru.year = (ushort)(paras.Year);
                tStru.month = (ushort)paras.Month;
                tStru.day = (ushort)paras.Day;

                var t = TimeUtil.SystemTime2DateTime(tStru);

                TimeUtil.SetLocalTime(tStru);
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置触摸提示音
        /// </summary>
        /// <param name="msg"></param>
        private static void SetEnableTouchTone(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSetToneToggle>();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                // Only the stored setting changes here; no runtime sound flag is set, unlike the
                // prompt and over-range handlers.
                personalizationConfig.EnableTouchTone = paras.Enable;
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
                
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置提示音
        /// </summary>
        /// <param name="msg"></param>
        private static void SetEnablePromptTone(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSetToneToggle>();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                personalizationConfig.EnablePromptTone = paras.Enable;
                // The runtime SoundManager flag is updated as well as the stored setting, so the
                // change applies without reloading the config.
                SoundManager.PromptSoundEnable = paras.Enable;
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置超量程报警音
        /// </summary>
        /// <param name="msg"></param>
        private static void SetEnableOverRangeAlarmTone(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngSetToneToggle>();
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                // The runtime over-range alarm flag is set before the personalization config is
                // saved. If the save throws, the runtime flag has already changed.
                SoundManager.OverRangeAlarmEnable = paras.Enable;
                personalizationConfig.EnableOverRangeAlarmTone = paras.Enable;
                UserConfigManager.SetPersonalizationConfig(personalizationConfig);
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 设置自动开关机/自动背光开关/自动休眠
        /// </summary>
        /// <param name="msg"></param>
        private static void SetLowPowerAutoSeconds(NngCommMsg msg)
        {
            NngReplyMsg res = new NngReplyMsg();
            try
            {
                var paras = msg.GetNngModel<NngLowPowerAutoSeconds>();
                var serviceConfig = UserConfigManager.GetServiceConfig();
                // The three timeout values from the request are copied onto the service config
                // object returned by GetServiceConfig.
                serviceConfig.AutoBacklightOffTimeSeconds = paras.AutoBacklightOffTimeSeconds;
                serviceConfig.AutoSleepTimeoutSeconds = paras.AutoSleepTimeoutSeconds;
                serviceConfig.AutoPowerOffSeconds = paras.AutoPowerOffSeconds;

            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 获取自动开关机/自动背光开关/自动休眠
        /// </summary>
        /// <param name="msg"></param>
        private static void GetLowPowerAutoSeconds(NngCommMsg msg)
        {
            NngLowPowerAutoSeconds res = new NngLowPowerAutoSeconds();
            try
            {
                // Reads the same three timeout fields from the service config and returns them.
                var serviceConfig = UserConfigManager.GetServiceConfig();
                res.AutoPowerOffSeconds = serviceConfig.AutoPowerOffSeconds;
                res.AutoBacklightOffTimeSeconds = serviceConfig.AutoBacklightOffTimeSeconds;
                res.AutoSleepTimeoutSeconds = serviceConfig.AutoSleepTimeoutSeconds;
            }
            catch (Exception e)
            {
                res.IsOK = false;
                res.Msg = e.Message;
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 获取时区
        /// </summary>
        /// <param name="msg"></param>
        private static  void GetTimeZone(NngCommMsg msg)
        {
            // The config is read outside the try block. If config is null, the access inside the
            // try throws; the exception is swallowed and the reply is sent with a default
            // StringValue and untouched IsOK and Msg.
            TimeZoneConfig? config = UserConfigManager.GetTimeZoneConfig();
            NngStringModel res = new NngStringModel();
            try
            {
                res.StringValue = config.Seleced;

            }
            catch (Exception)
            {
            }
            finally
            {
                Entity.RepSend(msg.GetMethodName(), res, SerializeType.MessagePack);
            }
        }
        #endregion
    }
}
