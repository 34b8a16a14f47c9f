/*
 * Serves NNG requests and publishes for power timeouts, screen lock, battery, DIO lines, volume,
 * backlight, USB storage, Wi-Fi and Ethernet. Request handlers share one pattern: build a reply,
 * read the request model with GetNngModel, act on hardware or config, turn an exception into IsOK
 * = false plus Msg, and send the reply with RepSend in finally under msg.GetMethodName(). The
 * public Pub/System methods take a snapshot and broadcast it with SystemPubSend on a Topic,
 * logging errors instead of replying. GetNngSystemInfo, GetNngBattery and GetDIO build snapshots
 * used by both paths. The static fields IsLockScreen, IsIPC, AdapterChanged and
 * LastAdapterChangeTick are shared state read or written here.
 */
using ZALVOTRA.BLLCommon;

using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Platform.Aaeon;
using Obdalio.Platform.Aaeon.Power;

using System;
using Obdalio.Log;
using System.Linq;
using Obdalio.OS.WLAN;
using System.Threading;
using System.Text;
using System.Threading.Tasks;
using Obdalio.OS.Audio;

using Obdalio.OS.Network;
using Obdalio.OS.WIFI;
using Obdalio.OS.WIFI.Win_32;
using Microsoft.Win32;


namespace ZALVOTRA.BLL.NngManeger
{    
    public partial class NngMgr
    {
        /// <summary>
        /// Applies the three timeouts to PowerManager first and only then copies them into the
        /// service config and saves it. If the PowerManager call throws, nothing is saved. If
        /// saving throws, the live timeouts already differ from the stored ones, and the reply
        /// reports the save error.
        /// </summary>
        private static void SetLowPower(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var model = msg.GetNngModel<NngLowPower>();
                var con = UserConfigManager.GetServiceConfig();
                PowerManager.Instance.SetPowerManagerInfoSeconds(model.AutoBacklightOffTimeSeconds, model.AutoSleepTimeoutSeconds,
                    model.AutoPowerOffSeconds);
                con.AutoBacklightOffTimeSeconds = model.AutoBacklightOffTimeSeconds;
                con.AutoSleepTimeoutSeconds = model.AutoSleepTimeoutSeconds;
                con.AutoPowerOffSeconds = model.AutoPowerOffSeconds;
                UserConfigManager.SetServiceConfig(con);
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Ignores the request payload and only calls SetIsBackgroudTaskRunning(false) on
        /// PowerManager.
        /// </summary>
        private static void SetPowerSavingMode(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                PowerManager.Instance.SetIsBackgroudTaskRunning(false);
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Fills the snapshots in order: system info, battery, DIO. If one throws, the later ones
        /// stay unset, but the reply still goes out with the earlier ones and the error message.
        /// </summary>
        private static void GetSystemInitialization(NngCommMsg msg)
        {
            var reply = new NngSystemInitialization();
            try
            {
                reply.SytemInfo = GetNngSystemInfo();
                reply.Battery = GetNngBattery();
                reply.DIO = GetDIO();
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Combines the runtime flags with manufacturer product config and the user's
        /// personalization config. The caller handles exceptions: GetSystemInitialization puts them
        /// in the reply, and PubSystemInfo logs them.
        /// </summary>
        private static NngSystemInfo GetNngSystemInfo()
        {
            var info = new NngSystemInfo();
            info.IsIPC = IsIPC;
            info.IsScreenLock = IsLockScreen;

            var productInfoConfig = MfrConfigManager.GetProductInfoConfig();
            var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
            var config = UserConfigManager.GetPersonalizationConfig();

            info.DateFormat = config.DateFormat;
            info.TimeFormat = config.TimeFormat;
            info.DateSeparator = config.DateSeparator;
            // A non-empty language in the product feature config overrides the user's chosen
            // language. The personalization language is used only when the product value is null
            // or empty.
            if (string.IsNullOrEmpty(productFeatureConfig?.Language))
            {
                info.Language = config.Language;
            }
            else
            {
                info.Language = productFeatureConfig.Language;
            }

            info.EnableTouchTone = config.EnableTouchTone;
            info.EnablePromptTone = config.EnablePromptTone;
            info.EnableOverRangeAlarmTone = config.EnableOverRangeAlarmTone;

            info.Languages = productFeatureConfig.Languages;
            info.ProductID = productInfoConfig.ProductID;

            var timeZone = TimeZoneInfo.Local;

            info.TimeZoneId = timeZone.Id;
            // The text form is year-month-day with 24-hour time and milliseconds. DateTime.Now is
            // read once for the string and again for the value.
            info.DateTimeNowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            info.DateTimeNow = DateTime.Now;

            return info;
        }

        /// <summary>
        /// Broadcasts the same snapshot as GetNngSystemInfo on SYS_SYSTEM_INFO_UPDATED. A failure
        /// is only logged, and nothing is published.
        /// </summary>
        public static void PubSystemInfo()
        {
            try
            {
                var info = GetNngSystemInfo();
                NngService.Entity.SystemPubSend(Topic.SYS_SYSTEM_INFO_UPDATED, info);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Writes the shared IsLockScreen flag. GetScreenLock and GetNngSystemInfo read it back,
        /// and the bool overload below writes it too.
        /// </summary>
        private static void SetScreenLock(NngCommMsg msg)
        {
            NngReplyMsg reply = new NngReplyMsg();
            try
            {
                var model = msg.GetNngModel<NngScreenLock>();
                IsLockScreen = model.IsLocked;
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Returns the current IsLockScreen value. The request carries no payload that is read.
        /// </summary>
        private static void GetScreenLock(NngCommMsg msg)
        {
            var reply = new NngScreenLock();
            try
            {
                reply.IsLocked = IsLockScreen;
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Publishes the current DIO snapshot on SYS_POWER_ON. SystemDIO logs its own errors, so
        /// this catch only covers what escapes it.
        /// </summary>
        public static void PowerOn()
        {
            try
            {
                SystemDIO(Topic.SYS_POWER_ON);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Same as PowerOn, but the DIO snapshot goes out on SYS_POWER_OFF.
        /// </summary>
        public static void PowerOff()
        {
            try
            {
                SystemDIO(Topic.SYS_POWER_OFF);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Forwards the inserted drive's root, drive type and PNP device ID on SYS_USB_INSERTED.
        /// Any exception is discarded without logging, and then nothing is published.
        /// </summary>
        public static void UsbStorageInsertedHandler(object sender, Obdalio.OS.USB.UsbDeviceWatcher.UsbStorageCreatEventArgs e)
        {
            try
            {
                var model = new NngUsbStorageInserted
                {
                    DiskRoot = e.DiskRoot,
                    DriveType = e.DriveType,
                    PNPDeviceID = e.PNPDeviceID
                };
                NngService.Entity.SystemPubSend(Topic.SYS_USB_INSERTED, model);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Publishes only the PNP device ID on SYS_USB_REMOVED, so subscribers must match it
        /// against the ID from the insert event. Exceptions are discarded without logging.
        /// </summary>
        public static void UsbStorageRemovedHandler(object sender, Obdalio.OS.USB.UsbDeviceWatcher.UsbStorageDeleteEventArgs e)
        {
            try
            {
                var model = new NngUsbStorageDelete
                {
                    PNPDeviceID = e.PNPDeviceID
                };
                NngService.Entity.SystemPubSend(Topic.SYS_USB_REMOVED, model);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// In-process overload of the NNG handler above. It sets the same shared flag but sends no
        /// reply.
        /// </summary>
        public static void SetScreenLock(bool isLockScreen)
        {
            try
            {
                IsLockScreen = isLockScreen;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Public request handler that turns the battery supply on through DIOs_T4P and replies
        /// with any exception text.
        /// </summary>
        public static void OpenBatteryPowerSupply(NngCommMsg msg)
        {
            var reply = new NngReplyMsg();
            try
            {
                DIOs_T4P.OpenBatteryPowerSupply();
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Asks PowerManager to stop a pending automatic power-off and replies with the outcome.
        /// </summary>
        private static void StopShutDown(NngCommMsg msg)
        {
            var reply = new NngReplyMsg();
            try
            {
                PowerManager.Instance.StopAutoPowerOff();
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// The power sequence runs on a thread-pool task, so Task.Run returns at once and the reply
        /// goes out before the sequence starts. The catch covers only scheduling the task.
        /// Exceptions thrown inside the task never reach this reply.
        /// </summary>
        private static void ShutDown(NngCommMsg msg)
        {
            var reply = new NngReplyMsg();
            try
            {
                Task.Run(() =>
                {
                    DIO.SetLevel(4,DIOLevel.Low);
                    Thread.Sleep(200);
                    DIO.SetLevel(4, DIOLevel.High);
                    Thread.Sleep(200);
                    DIOs_T4P.CloseBatteryPowerSupply();

                    Thread.Sleep(200);
                    DIOs_T4P.OpenBatteryPowerSupply();
                    BLLCommonMethod.RestartZALVOTRA();

                });
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// IsOK carries the bool result of SetProcessLogo for the requested flag, so a false return
        /// is reported without a message.
        /// </summary>
        private static void SetProcesslogo(NngCommMsg msg)
        {
            var reply = new NngReplyMsg();
            try
            {
                var model = msg.GetNngModel<NngBoolModel>();
                reply.IsOK = BLLCommonMethod.SetProcessLogo(model.boolValue);
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        private static void RestartZALVOTRA(NngCommMsg msg)
        {
            var reply = new NngReplyMsg();
            try
            {
                // IsOK carries RestartZALVOTRA's own result. The reply is sent only after that call
                // returns.
                reply.IsOK = BLLCommonMethod.RestartZALVOTRA();
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Reads the live system volume from VolumeHelper rather than from the stored
        /// personalization value.
        /// </summary>
        private static void GetVolume(NngCommMsg msg)
        {
            var reply = new NngVolume();
            try
            {
                reply.GetVolume = VolumeHelper.GetSystemVolume();
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }
        /// <summary>
        /// Sets the system volume, then reads it back, and saves the read-back level into
        /// personalization config. The stored value is therefore what the system reports, not
        /// necessarily what was requested.
        /// </summary>
        private static void SetVolume(NngCommMsg msg)
        {
            var reply = new NngVolume();
            try
            {
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();

                var model = msg.GetNngModel<NngVolume>();
                // The request model becomes the reply object, so every field the caller sent is
                // echoed back. Only IsOK and GetVolume are overwritten.
                reply = model;
                reply.IsOK = VolumeHelper.SetSystemVolume(reply.SetVolume);
                reply.GetVolume = VolumeHelper.GetSystemVolume();

                personalizationConfig.VolumeValue = reply.GetVolume;

                UserConfigManager.SetPersonalizationConfig(personalizationConfig);

            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Returns the brightness stored in personalization config, not a value read from the
        /// backlight. The config read sits before the try, so an exception there is not caught here
        /// and no reply is sent.
        /// </summary>
        private static void GetBright(NngCommMsg msg)
        {
            var reply = new NngBright();
            var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
            try
            {
                reply.BrightValue = personalizationConfig.BrightValue;
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }
        /// <summary>
        /// Brightness is expected in the range 0 to 100. Values from 0 to 9 are raised to 10, for
        /// example 5 becomes 10, while 50 stays 50. The value is saved to config only when
        /// Backlight.SetBrightness returns true.
        /// </summary>
        private static void SetBright(NngCommMsg msg)
        {
            var reply = new NngBright();

            try
            {
                var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
                // The reply becomes the request model, so the request's own fields, IsOK included,
                // are sent back unless an exception replaces them.
                reply = msg.GetNngModel<NngBright>();
                if (reply != null)
                {
                    int value = reply.BrightValue;
                    if ((value < 0) || (value > 100))
                    {
                        // An out-of-range value such as 150 returns without touching the backlight
                        // or config. The finally block still sends the echoed request as the
                        // reply.
                        return;
                    }
                    if (value < 10)
                        value = 10;
                    if (Backlight.SetBrightness(value))
                    {
                        personalizationConfig.BrightValue = value;
                        UserConfigManager.SetPersonalizationConfig(personalizationConfig);
                    }


                }
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }


        /// <summary>
        /// Any change in the battery's online state republishes the full battery snapshot on
        /// SYS_BATTERY_STATE_CHANGED.
        /// </summary>
        public static void BatteryManager_OnBatteryOnlineStatusChanged(bool Online)
        {
            SystemPubBattery(Topic.SYS_BATTERY_STATE_CHANGED);
        }

        /// <summary>
        /// A periodic battery info update republishes the full snapshot on SYS_BATTERY_UPDATED.
        /// </summary>
        public static void BatteryManager_OnBatteryInfoUpdated()
        {
            SystemPubBattery(Topic.SYS_BATTERY_UPDATED);
        }

        /// <summary>
        /// Publishes the DIO snapshot on the caller's topic. If building or sending it throws, the
        /// error is logged and nothing is published.
        /// </summary>
        public static void SystemDIO(Topic topic)
        {
            NngDIO dioEntity = null;
            try
            {
                dioEntity = GetDIO();

                NngService.Entity.SystemPubSend<NngDIO>(topic, dioEntity);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }
        /// <summary>
        /// Copies the three DIO states from DIOs_T4P. It also derives a flag that marks the first
        /// five seconds after an adapter change.
        /// </summary>
        private static NngDIO GetDIO()
        {
            var dioEntity = new NngDIO();
            dioEntity.IsPowerButtonOn = DIOs_T4P.IsPowerButtonOn;
            dioEntity.IsBatteryPowerSupply = DIOs_T4P.IsBatteryPowerSupply;
            dioEntity.IsAdapterOnline = DIOs_T4P.IsAdapterOnline;
            // Environment.TickCount64 counts milliseconds. If AdapterChanged is set and
            // LastAdapterChangeTick is 100000, a read at 103000 gives 3000 < 5000, so the flag is
            // true. A read at 106000 gives 6000, so it is false.
            if (AdapterChanged && Environment.TickCount64 - LastAdapterChangeTick < 5000)
            {
                dioEntity.IsStatisticalCharge = true;
            }
            else
            {
                dioEntity.IsStatisticalCharge = false;
            }

            return dioEntity;
        }
        /// <summary>
        /// Reads whether the device is currently in backlight-off, auto-sleep or auto-power-off
        /// state and publishes the three flags on SYS_POWER_UPDATE. A failure is only logged.
        /// </summary>
        public static void SystemPower()
        {
            var powerEntity = new NngPower();
            try
            {

                bool isInBacklightOffState;
                bool isInAutoSleepState;
                bool isInAutoPowerOffState;
                PowerManager.Instance.GetPowerManagerInfoState(out isInBacklightOffState, out isInAutoSleepState, out isInAutoPowerOffState);
                powerEntity.IsInBacklightOffState = isInBacklightOffState;
                powerEntity.IsInAutoSleepState = isInAutoSleepState;
                powerEntity.IsInAutoPowerOffState = isInAutoPowerOffState;

                NngService.Entity.SystemPubSend(Topic.SYS_POWER_UPDATE, powerEntity);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Publishes the WLAN state on the given topic. Without a WLAN interface GUID, only
        /// WlanIsTurnOn = false is sent. Otherwise the message holds the radio state and the
        /// interface's IP settings, plus the SSID and signal quality when connected. Any exception
        /// is logged, and nothing is published.
        /// </summary>
        public static void SystemPubWifi(Topic topic)
        {
            var entity = new NngWifi();
            try
            {
                Wifi _Wifi = new Wifi();
                if (_Wifi != null && !string.IsNullOrEmpty(_Wifi.WlanInterfaceGuid))
                {
                    entity.WlanInterfaceGuid = _Wifi.WlanInterfaceGuid;
                    entity.WlanIsTurnOn = Obdalio.OS.WLAN.WlanManager.Instance.WlanIsTurnOn(new Guid(_Wifi.WlanInterfaceGuid));

                    EthernetClass ethernet = new EthernetClass(_Wifi.WlanInterfaceGuid);
                    entity.Ethernet = ConvertNngEthernet(ethernet);

                    // Interface GUIDs are formatted with "B" (braced) and upper-cased before
                    // comparison. The match works only if WlanInterfaceGuid is stored in that same
                    // braced, upper-case form.
                    WlanInterface wlanInterface = _Wifi?.WlanInterfaces?.FirstOrDefault(w => w.InterfaceGuid.ToString("B").ToUpper() == _Wifi.WlanInterfaceGuid);
                    if (wlanInterface != null && wlanInterface.InterfaceState == Obdalio.OS.WIFI.Win_32.Interop.WlanInterfaceState.Connected)
                    {
                        // Network details are read only when the interface reports Connected. This
                        // call reads the available-network list with hidden manual profiles
                        // included.
                        var list = wlanInterface.GetAvailableNetworkListNotScan(Obdalio.OS.WIFI.Win_32.Interop.WlanGetAvailableNetworkFlags.IncludeAllManualHiddenNetworks);
                        if (list != null)
                        {
                            // Picks the first network entry with the Connected flag set. The entry is
                            // a struct, so when none matches, FirstOrDefault returns a default
                            // value with flags 0. The check below relies on that and treats it as
                            // not connected.
                            var info = list.FirstOrDefault(o => (o.flags & Obdalio.OS.WIFI.Win_32.Interop.WlanAvailableNetworkFlags.Connected) == Obdalio.OS.WIFI.Win_32.Interop.WlanAvailableNetworkFlags.Connected);
                            if (info.flags != 0)
                            {
                                entity.WiFiIsConnected = true;
                                // The SSID bytes are decoded as UTF-8 and NUL characters are
                                // removed, so padding in the fixed SSID buffer does not end up in
                                // WifiName.
                                entity.WifiName = System.Text.Encoding.UTF8.GetString(info.dot11Ssid.SSID).Replace("\0", "");
                                entity.SignalStrength = info.wlanSignalQuality;
                            }
                        }
                    }
                }
                else
                {
                    entity.WlanIsTurnOn = false;
                }

                NngService.Entity.SystemPubSend<NngWifi>(topic, entity);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Publishes in finally, so subscribers get a message on failure too: either the entity
        /// from GetNngBattery, or a new one carrying the error. GetNngBattery catches its own
        /// errors, so this catch only sees exceptions from outside that try.
        /// </summary>
        public static void SystemPubBattery(Topic topic)
        {
            NngBattery batteryEntity = null;
            try
            {
                batteryEntity = GetNngBattery();
            }
            catch (Exception e)
            {
                if (batteryEntity == null)
                    batteryEntity = new NngBattery();
                batteryEntity.IsOK = false;
                batteryEntity.Msg = e.Message;
            }
            finally
            {
                NngService.Entity.SystemPubSend<NngBattery>(topic, batteryEntity);
            }
        }

        /// <summary>
        /// Reads every battery value from BatteryManager into one entity. Exceptions are turned
        /// into IsOK = false and Msg on that entity, and fields set before the failure are kept.
        /// </summary>
        private static NngBattery GetNngBattery()
        {
            var batteryEntity = new NngBattery();
            try
            {
                batteryEntity.IsOnline = BatteryManager.IsOnline;
                batteryEntity.Temperature = BatteryManager.Temperature;
                // The temperature and the remaining-time values below are taken whether or not the
                // battery is online. Current, voltage, capacities, charging current and cycle
                // count are set to 0 when it is offline.
                batteryEntity.TemperatureText = Round((double)batteryEntity.Temperature, BatteryAmendmentDigit) + BatteryTemperatureUnit;
                batteryEntity.Current = batteryEntity.IsOnline ? BatteryManager.Current : 0;
                batteryEntity.CurrentText = $"{batteryEntity.Current}{BatteryElectricCurrentUnit}";
                batteryEntity.MilliVoltage = batteryEntity.IsOnline ? BatteryManager.MilliVoltage : 0;
                // Millivolts become volts before rounding. For example, 12345 mV gives 12.345,
                // rounded to BatteryAmendmentDigit places, followed by the voltage unit.
                batteryEntity.VoltageText = Round(batteryEntity.MilliVoltage / 1000.0, BatteryAmendmentDigit) + BatteryVoltageUnit;
                batteryEntity.RemainingCapacity = batteryEntity.IsOnline ? BatteryManager.RemainingCapacity : 0;
                batteryEntity.RemainingCapacityText = $"{batteryEntity.RemainingCapacity}{BatteryElectricQuantityUnit}";
                batteryEntity.FullCapacity = batteryEntity.IsOnline ? BatteryManager.FullCapacity : 0;
                batteryEntity.FullCapacityText = $"{batteryEntity.FullCapacity}{BatteryElectricQuantityUnit}";
                batteryEntity.IsCharging = BatteryManager.IsCharging;
                batteryEntity.ChargingCurrent = batteryEntity.IsOnline ? BatteryManager.ChargingCurrent : 0;
                batteryEntity.ChargingCurrentText = $"{batteryEntity.ChargingCurrent}{BatteryElectricCurrentUnit}";
                batteryEntity.CycleCount = batteryEntity.IsOnline ? BatteryManager.CycleCount : 0;
                batteryEntity.RemainRunningTime = BatteryManager.RemainRunningTime;
                batteryEntity.RemainRunningAverageTime = BatteryManager.RemainRunningAverageTime;
                batteryEntity.AtRateTimeToEmpty = BatteryManager.AtRateTimeToEmpty;
                batteryEntity.RemaiChargingTime = BatteryManager.RemaiChargingTime;
                batteryEntity.RemaiChargingTime_0x05 = BatteryManager.RemaiChargingTime_0x05;

                // A percentage is computed only when the battery is online and both capacities are
                // positive. In every other case the ratio is 0 and the text is "0".
                if (batteryEntity.IsOnline)
                {
                    if (BatteryManager.RemainingCapacity > 0 && BatteryManager.FullCapacity > 0)
                    {
                        int remainingCapacity = BatteryManager.RemainingCapacity;
                        int fullCapacity = BatteryManager.FullCapacity;
                        // Remaining capacity may read higher than full capacity. Raising full to
                        // match caps the ratio at 1: remaining 5200 and full 5000 give 5200/5200 =
                        // 1.0.
                        if( remainingCapacity > fullCapacity)
                            fullCapacity = remainingCapacity;
                        batteryEntity.AvailableRatio = (double)remainingCapacity / fullCapacity;

                        // When not charging, anything above 95% shows as full. For example,
                        // 4800/5000 = 0.96 becomes 1 and shows "100". While charging, the same
                        // reading stays 0.96 and shows "96".
                        if(!batteryEntity.IsCharging && batteryEntity.AvailableRatio > 0.95)
                        {
                            batteryEntity.AvailableRatio = 1;
                        }
                        // The ratio is turned into a percentage rounded to two places and clamped
                        // to 100. It is then formatted with no decimals, and an empty result falls
                        // back to "0".
                        double percent = RoundDouble(batteryEntity.AvailableRatio * 100.0, 2);
                        if (percent > 100)
                        {
                            percent = 100;
                        }
                        batteryEntity.AvailablePercent = Round(percent, 0);
                        if (string.IsNullOrEmpty(batteryEntity.AvailablePercent))
                            batteryEntity.AvailablePercent = "0";
                    }
                    else
                    {
                        batteryEntity.AvailableRatio = 0;
                        batteryEntity.AvailablePercent = "0";
                    }
                }
                else
                {
                    batteryEntity.AvailableRatio = 0;
                    batteryEntity.AvailablePercent = "0";
                }
            }
            catch (Exception ex)
            {
                batteryEntity.IsOK = false;
                batteryEntity.Msg = ex.Message;
            }

            return batteryEntity;
        }

        #region Network
        /// <summary>
        /// An IP address change on any adapter republishes the whole Ethernet adapter list on
        /// SYS_NET_ETHERNET_UPDATED.
        /// </summary>
        public static void Ethernet_OnIPAddressChanged()
        {
            SystemPubEthernet(Topic.SYS_NET_ETHERNET_UPDATED);
        }

        /// <summary>
        /// Publishes one entry per adapter. If an adapter fails, the entries added so far are still
        /// published in finally, together with the error message.
        /// </summary>
        public static void SystemPubEthernet(Topic topic)
        {
            var reply = new NngEthernets();
            try
            {
                var adapters = NetWorkUtil.GetEthernetAdapterList();
                foreach (var itm in adapters)
                {
                    EthernetClass ethernet = new EthernetClass(itm);
                    reply.Enthernets.Add(ConvertNngEthernet(ethernet));
                }
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.SystemPubSend(topic, reply);
            }
        }

        /// <summary>
        /// Request-reply form of SystemPubEthernet. It builds the same adapter list and sends it
        /// with RepSend instead of publishing it.
        /// </summary>
        private static void GetEthernets(NngCommMsg msg)
        {
            var reply = new NngEthernets();
            try
            {
                var adapters = NetWorkUtil.GetEthernetAdapterList();
                foreach (var itm in adapters)
                {
                    EthernetClass ethernet = new EthernetClass(itm);
                    reply.Enthernets.Add(ConvertNngEthernet(ethernet));
                }
            }
            catch (Exception ex)
            {
                reply.IsOK = false;
                reply.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), reply);
            }
        }

        /// <summary>
        /// Configures the named adapter and restarts it. The reply is an NngWifi and carries only
        /// IsOK and Msg.
        /// </summary>
        private static void SetWLANEthernet(NngCommMsg msg)
        {
            NngWifi replyData = new NngWifi();

            try
            {
                var model = msg.GetNngModel<NngSetEthernet>();

                EthernetClass ethernet = new EthernetClass(model.AdapterName);
                // DHCP is set first. IP, mask and gateway are written only for static mode. The
                // gateway is written only when CheckGateWayIsUsed returns false for it.
                ethernet.SetDHCPEnabled(model.IsSelectedDHCP);
                if (!model.IsSelectedDHCP)
                {
                    ethernet.SetIpAddress(model.IpAddress);
                    ethernet.SetSubnetMask(model.SubnetMask);
                    if (!CheckGateWayIsUsed(model.GateWay))
                    {
                        ethernet.SetDefaultGateway(model.GateWay);
                    }
                    // Flushing the LocalMachine registry key writes the new address settings out
                    // before the adapter is restarted.
                    Microsoft.Win32.Registry.LocalMachine.Flush();
                }

                // A failed restart is tried once more. If the second attempt also fails, a
                // parameterless Exception is thrown, and its default message becomes the reply's
                // Msg.
                if (!ethernet.RestartAdapter())
                {
                    if (!ethernet.RestartAdapter())
                    {
                        throw new Exception();
                    }

                }

            }
            catch (Exception ex)
            {
                replyData.IsOK = false;
                replyData.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend(msg.GetMethodName(), replyData);
            }
        }

        #endregion
    }

}
