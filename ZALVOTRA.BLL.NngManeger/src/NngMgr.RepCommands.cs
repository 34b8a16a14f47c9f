/*
 * Registers the request/reply handlers, initialises hardware state at startup and keeps publishing
 * system status. InitRepCommands fills RepCommands.Commands so that each MethodName maps to a
 * static handler of NngMgr. InitHWNngMsg subscribes to hardware events and applies the saved
 * personalization and service settings. It then starts two endless background loops that publish
 * status once per second through NngService.Entity.SystemPubSend. Request handlers such as
 * GetLowPower read configuration and always answer through RepSend in a finally block, so a caller
 * gets a reply even when reading fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using static ZALVOTRA.BLL.Nng.NngService;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business;
using Obdalio.Core;
using Obdalio.OS;
using Obdalio.OS.Network;
using Obdalio.OS.USB;
using Obdalio.Platform.Aaeon;
using Obdalio.Platform.Aaeon.Power;
using Obdalio.OS.Audio;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.BLLCommon;
using static ZALVOTRA.BLL.Nng.RepCommands;
using System.Threading;
using ZALVOTRA.ConfigCenter.Config.System;
using Obdalio.Business.PressureModule;
using Obdalio.Log;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {
        /// <summary>
        /// Binds each MethodName key to the NngMgr method that serves it. Every handler has the
        /// same shape as GetLowPower below: it takes the incoming NngCommMsg and sends its own
        /// reply. The methods are passed as delegates, not called here, so nothing runs until a
        /// request arrives.
        /// </summary>
        public static void InitRepCommands()
        {
            RepCommands.Commands.Add(MethodName.GetSystemInitialization, GetSystemInitialization);
            RepCommands.Commands.Add(MethodName.InitModules, InitModules);
            RepCommands.Commands.Add(MethodName.SetModuleInfo, SetModuleInfo);
            RepCommands.Commands.Add(MethodName.GetModuleByModuleId, GetModuleByModuleId);
            RepCommands.Commands.Add(MethodName.SetZeroByModuleId, SetZeroByModuleId);
            RepCommands.Commands.Add(MethodName.PUnitsConverter, PUnitsConverter);
            RepCommands.Commands.Add(MethodName.GetProductInfo, GetProductInfo);
            RepCommands.Commands.Add(MethodName.SetProductInfo, SetProductInfo);
            RepCommands.Commands.Add(MethodName.SetCustomPressurUnit, SetCustomPressurUnit);
            RepCommands.Commands.Add(MethodName.GetCustomPressurUnitList, GetCustomPressurUnitList);
            RepCommands.Commands.Add(MethodName.GetPUnits, GetPUnits);
            RepCommands.Commands.Add(MethodName.GetPUnitsByModuleId, GetPUnitsByModuleId);
            RepCommands.Commands.Add(MethodName.SetPUnitConfig, SetPUnitConfig);
            RepCommands.Commands.Add(MethodName.GetPUnitConfig, GetPUnitConfig);
            RepCommands.Commands.Add(MethodName.GetPUnitConfigByModuleId, GetPUnitConfigByModuleId);
            RepCommands.Commands.Add(MethodName.GetTUnits, GetTUnits);
            RepCommands.Commands.Add(MethodName.GetTUnitsByModuleId, GetTUnitsByModuleId);
            RepCommands.Commands.Add(MethodName.SetTUnitConfig, SetTUnitConfig);
            RepCommands.Commands.Add(MethodName.GetTUnitConfig, GetTUnitConfig);
            RepCommands.Commands.Add(MethodName.GetTUnitConfigByModuleId, GetTUnitConfigByModuleId);
            RepCommands.Commands.Add(MethodName.SetFunctionItemIndex, SetFunctionItemIndex);
            RepCommands.Commands.Add(MethodName.SetExtendInfo, SetExtendInfo);
            RepCommands.Commands.Add(MethodName.RestExtendInfo, RestExtendInfo);
            RepCommands.Commands.Add(MethodName.SetTempFilter, SetTempFilter);
            RepCommands.Commands.Add(MethodName.RestFilterConfig, RestFilterConfig);
            RepCommands.Commands.Add(MethodName.SetTempStability, SetTempStability);
            RepCommands.Commands.Add(MethodName.RestStablilityConfig, RestStablilityConfig);
            RepCommands.Commands.Add(MethodName.SetTempReadingRate, SetTempReadingRate);
            RepCommands.Commands.Add(MethodName.ResetReadingRateConfig, ResetReadingRateConfig);
            RepCommands.Commands.Add(MethodName.GetModuleVersions, GetModuleVersions);
            RepCommands.Commands.Add(MethodName.GetVolume, GetVolume);
            RepCommands.Commands.Add(MethodName.SetVolume, SetVolume);
            RepCommands.Commands.Add(MethodName.GetBright, GetBright);
            RepCommands.Commands.Add(MethodName.SetBright, SetBright);
            RepCommands.Commands.Add(MethodName.GetEthernets, GetEthernets);
            RepCommands.Commands.Add(MethodName.SetEthernetAsync, SetEthernetAsync);
            RepCommands.Commands.Add(MethodName.GetFeatrueConfig, GetFeatrueConfig);
            RepCommands.Commands.Add(MethodName.SetFeatrueConfig, SetFeatrueConfig);
            RepCommands.Commands.Add(MethodName.WlanTurnOnOrOff, WlanTurnOnOrOff);
            RepCommands.Commands.Add(MethodName.GetWlanPoints, GetWlanPoints);
            RepCommands.Commands.Add(MethodName.ScanWlanPoints, ScanWlanPoints);
            RepCommands.Commands.Add(MethodName.DisConnectPoint, DisConnectPoint);
            RepCommands.Commands.Add(MethodName.DeleteProfilePoint, DeleteProfilePoint);
            RepCommands.Commands.Add(MethodName.ConnectPoint, ConnectPoint);
            RepCommands.Commands.Add(MethodName.SetWLANEthernet, SetWLANEthernet);
            RepCommands.Commands.Add(MethodName.GetATMSettingList, GetATMSettingList);
            RepCommands.Commands.Add(MethodName.SetATMSetting, SetATMSetting);
            RepCommands.Commands.Add(MethodName.GetAdvancedConfig, GetAdvancedConfig);
            RepCommands.Commands.Add(MethodName.GetDateTimeFormat, GetDateTimeFormat);
            RepCommands.Commands.Add(MethodName.SetDateTimeFormat, SetDateTimeFormat);
            RepCommands.Commands.Add(MethodName.SetSystemTime, SetSystemTime);
            RepCommands.Commands.Add(MethodName.SetSystemDate, SetSystemDate);
            RepCommands.Commands.Add(MethodName.GetSystemLanguage, GetSystemLanguage);
            RepCommands.Commands.Add(MethodName.SetSystemLanguage, SetSystemLanguage);
            RepCommands.Commands.Add(MethodName.SetEnableTouchTone, SetEnableTouchTone);
            RepCommands.Commands.Add(MethodName.SetEnablePromptTone, SetEnablePromptTone);
            RepCommands.Commands.Add(MethodName.SetEnableOverRangeAlarmTone, SetEnableOverRangeAlarmTone);
            RepCommands.Commands.Add(MethodName.GetOverPressureModuleList, GetOverPressureModuleList);
            RepCommands.Commands.Add(MethodName.GetOverPressureRecords, GetOverPressureRecords);
            RepCommands.Commands.Add(MethodName.SetSystemTemperatureUnit, SetSystemTemperatureUnit);
            RepCommands.Commands.Add(MethodName.SetSystemRateUnit, SetSystemRateUnit);
            RepCommands.Commands.Add(MethodName.GetRateUnit, GetRateUnit);
            RepCommands.Commands.Add(MethodName.SystemReset, SystemReset);
            RepCommands.Commands.Add(MethodName.StopShutDown, StopShutDown);
            RepCommands.Commands.Add(MethodName.ShutDown, ShutDown);
            RepCommands.Commands.Add(MethodName.SetProcesslogo, SetProcesslogo);
            RepCommands.Commands.Add(MethodName.OpenBatteryPowerSupply, OpenBatteryPowerSupply);
            RepCommands.Commands.Add(MethodName.RestartZALVOTRA, RestartZALVOTRA);
            RepCommands.Commands.Add(MethodName.SetScreenLock, SetScreenLock);
            RepCommands.Commands.Add(MethodName.GetScreenLock, GetScreenLock);
            RepCommands.Commands.Add(MethodName.GetSystemLanguageConfig, GetSystemLanguageConfig);
            RepCommands.Commands.Add(MethodName.SetSystemLanguageConfig,SetSystemLanguageConfig);
            RepCommands.Commands.Add(MethodName.GetLowPower, GetLowPower);
            RepCommands.Commands.Add(MethodName.SetLowPower, SetLowPower);
            RepCommands.Commands.Add(MethodName.SetPowerSavingMode, SetPowerSavingMode);
            RepCommands.Commands.Add(MethodName.NngRemoteCommandExecute, NngRemoteCommandExecute);
            RepCommands.Commands.Add(MethodName.ResetZero, ResetZero);
            RepCommands.Commands.Add(MethodName.Restore, Restore);
            RepCommands.Commands.Add(MethodName.GetCalState, GetCalState);
            RepCommands.Commands.Add(MethodName.ReadCalPointList, ReadCalPointList);
            RepCommands.Commands.Add(MethodName.ReadModuleCalPointList, ReadModuleCalPointList);
            RepCommands.Commands.Add(MethodName.CalStart, CalStart);
            RepCommands.Commands.Add(MethodName.WriteCalPoint, WriteCalPoint);
            RepCommands.Commands.Add(MethodName.CalAbort, CalAbort);
            RepCommands.Commands.Add(MethodName.CalSubmitWithDate, CalSubmitWithDate);
            RepCommands.Commands.Add(MethodName.HTModuleStart, HTModuleStart);
            RepCommands.Commands.Add(MethodName.HTModuleResetZero, HTModuleResetZero);
            RepCommands.Commands.Add(MethodName.HTModuleCalPoint, HTModuleCalPoint);
            RepCommands.Commands.Add(MethodName.HTModuleCalAllPoints, HTModuleCalAllPoints);
            RepCommands.Commands.Add(MethodName.HTModuleReadCalData, HTModuleReadCalData);
            RepCommands.Commands.Add(MethodName.HTModuleClearCalCount, HTModuleClearCalCount);
            RepCommands.Commands.Add(MethodName.HTModuleConfirmCal, HTModuleConfirmCal);
            RepCommands.Commands.Add(MethodName.HTModuleSaveAllCalInfo, HTModuleSaveAllCalInfo);
            RepCommands.Commands.Add(MethodName.HTModuleDeleteCalData, HTModuleDeleteCalData);
            RepCommands.Commands.Add(MethodName.HTModuleDeleteCalPoint, HTModuleDeleteCalPoint);
            RepCommands.Commands.Add(MethodName.HTModuleReadDefaultCalData, HTModuleReadDefaultCalData);
            RepCommands.Commands.Add(MethodName.ConfigBackup, ConfigBackup);
            RepCommands.Commands.Add(MethodName.ConfigRestore, ConfigRestore);
            RepCommands.Commands.Add(MethodName.ConfigRestoreFromLast, ConfigRestoreFromLast);
            RepCommands.Commands.Add(MethodName.ConfigUnZip, ConfigUnZip);
            RepCommands.Commands.Add(MethodName.GetNngModuleInfo, GetNngModuleInfo);
            RepCommands.Commands.Add(MethodName.GetIsPressureTypeDisplayFullName, GetIsPressureTypeDisplayFullName);
            RepCommands.Commands.Add(MethodName.SetIsPressureTypeDisplayFullName, SetIsPressureTypeDisplayFullName);
            RepCommands.Commands.Add(MethodName.GetRS232, GetRS232);
            RepCommands.Commands.Add(MethodName.SetRS232, SetRS232);
            RepCommands.Commands.Add(MethodName.GetProtocolList, GetProtocolList);
            RepCommands.Commands.Add(MethodName.GetProtocol, GetProtocol);
            RepCommands.Commands.Add(MethodName.SetProtocol, SetProtocol);
            RepCommands.Commands.Add(MethodName.GetUDiskList, GetUDiskList);
            RepCommands.Commands.Add(MethodName.GetTimeZoneList, GetTimeZoneList);
            RepCommands.Commands.Add(MethodName.GetTimeZone, GetTimeZone);
            RepCommands.Commands.Add(MethodName.SetTimeZone, SetTimeZone);
            RepCommands.Commands.Add(MethodName.GetDeviceMonitorCount, GetDeviceMonitorCount);
            RepCommands.Commands.Add(MethodName.GetHeightCorrectionValue, GetHeightCorrectionValue);
        }

        /// <summary>
        /// Startup routine: wires hardware event handlers, applies persisted user settings to the
        /// OS and hardware, then starts the two publishing loops. The loops are started last, so
        /// the first published status already reflects the restored volume, brightness and power
        /// timers.
        /// </summary>
        public static void InitHWNngMsg()
        {
            DIO.SetLevel(8, DIOLevel.High);
            DIO.SetLevel(8, DIOLevel.Low);
            // The IP-change, battery, USB insert/remove and power on/off handlers are static
            // events. Each call to this method adds another subscription, so every event would
            // then reach its handler once per call.
            EthernetClass.OnIPAddressChanged += Ethernet_OnIPAddressChanged;
            BatteryManager.OnBatteryOnlineStatusChanged += BatteryManager_OnBatteryOnlineStatusChanged;
            UsbDeviceWatcher.Instance.OnUsbStorageInserted += UsbStorageInsertedHandler;
            UsbDeviceWatcher.Instance.OnUsbStorageRemoved += UsbStorageRemovedHandler;
            DIOs_T4P.PowerOn += PowerOn;
            DIOs_T4P.PowerOff += PowerOff;
            // Restores the saved volume and brightness. It also restores both tone switches, so
            // SoundManager starts with the user's last choices.
            var personalizationConfig = UserConfigManager.GetPersonalizationConfig();
            VolumeHelper.SetSystemVolume(personalizationConfig.VolumeValue);

            Backlight.SetBrightnessByPercent(personalizationConfig.BrightValue);
            SoundManager.OverRangeAlarmEnable = personalizationConfig.EnableOverRangeAlarmTone;
            SoundManager.PromptSoundEnable = personalizationConfig.EnablePromptTone;
            // Re-registers the user's custom pressure units from their stored config. Conversions
            // that rely on those units are available only after this line.
            RegisterCustomPressureUnits(UserConfigManager.GetCustomPressureUnitConfig());
            ServiceConfig serviceConfig = UserConfigManager.GetServiceConfig();
            // Passes the three timeouts in the order backlight-off, sleep, then power-off, all in
            // seconds, as stored in the service config.
            PowerManager.Instance.SetPowerManagerInfoSeconds(serviceConfig.AutoBacklightOffTimeSeconds, serviceConfig.AutoSleepTimeoutSeconds, serviceConfig.AutoPowerOffSeconds);

            // Caches the result of the platform check in IsIPC, for code that branches on the
            // machine type.
            IsIPC = Obdalio.OS.Helper.IsIPCMachine;
            // This adapter handler is attached after the settings are applied. Any adapter change
            // before this point is not recorded.
            DIOs_T4P.OnAdapterStatusChanged += DIOs_T4P_OnAdapterStatusChanged;
            SystemPubSendLiveData();
            SystemPubSendEthernet();
        }

        /// <summary>
        /// The new status value obj is ignored. Only the moment of the change, from
        /// Environment.TickCount64 in milliseconds since boot, and a raised AdapterChanged flag are
        /// stored. Whoever reads AdapterChanged must clear it, because it is only ever set here.
        /// </summary>
        private static void DIOs_T4P_OnAdapterStatusChanged(bool obj)
        {
            LastAdapterChangeTick = Environment.TickCount64;
            AdapterChanged = true;
        }

        /// <summary>
        /// Runs forever on a thread-pool thread. Each round publishes power, DIO and system info,
        /// then waits one second. If one step throws, the later steps in that round are skipped.
        /// The catch still sleeps one second, so a step that keeps failing cannot spin the CPU.
        /// </summary>
        private static void SystemPubSendLiveData() //每一秒状态更新一次
        {
            Task.Run(() => {
                while (true)
                {
                    try
                    {
                        SystemPower();
                        SystemDIO(Topic.SystemPubLive);
                        PubSystemInfo();
                        Thread.Sleep(1000);
                    } catch(Exception)
                    {
                        Thread.Sleep(1000);
                    }
                }
             });
        }

        /// <summary>
        /// A second endless one-second loop, for the communication and battery status.
        /// SystemPubProtocol and SystemPubR232 catch their own errors, so they never break the
        /// round. An exception from the Ethernet, Wi-Fi or battery publish skips the remaining
        /// steps until the next second.
        /// </summary>
        private static void SystemPubSendEthernet() //每一秒状态更新一次
        {
            Task.Run(() => {
                while (true)
                {
                    try
                    {                    
                        SystemPubProtocol();
                        SystemPubEthernet(Topic.SystemPubEthernet);
                        SystemPubWifi(Topic.SystemPubWifi);
                        SystemPubR232();
                        SystemPubBattery(Topic.SystemPubBattery);
                        Thread.Sleep(1000);
                    }
                    catch (Exception )
                    {
                        Thread.Sleep(1000);
                    }
                }              
            });
        }

        static void SystemPubProtocol()
        {
            NngProtocolInfo para = new NngProtocolInfo();
            para.Name = "SCPI";
            try
            {
                var protocolConfig = UserConfigManager.GetProtocolConfig();
                var instructionConfig = MfrConfigManager.GetInstructionConfig();
                // The selected name replaces the default. Every later lookup is keyed on this
                // value.
                para.Name = protocolConfig.Seleced;
                // Takes the first setting whose trimmed name equals the trimmed selected name. If
                // none matches, EnableSetting becomes false and Address becomes empty.
                var setting = protocolConfig?.Settings?.FirstOrDefault(o => o.Name.Trim() == para.Name.Trim());
                para.EnableSetting = setting?.EnableSetting ?? false;
                para.Address = setting?.Address ?? String.Empty;
                // Looks up the protocol's DLL by exact name, without trimming, unlike the settings
                // lookup above. If no item matches, DllPath is an empty string.
                para.DllPath = instructionConfig.Items.FirstOrDefault(o => o.Name == para.Name)?.Dll ?? String.Empty;
            }
            catch
            {

            }
            finally
            {
                // The finally block makes the publish happen every cycle, even after an exception.
                // In that case the message carries whatever fields were set before the failure.
                NngService.Entity.SystemPubSend(Topic.SystemProtocolINfo, para);
            }
        }
        static void SystemPubR232()
        {
            // A fresh NngRS232 with default fields is published when no usable port is found.
            NngRS232 para = new NngRS232();
            try
            {
                // Drops any port whose description contains "WCH USB-SERIAL". A null port list is
                // replaced by an empty one, so the loop below simply does nothing.
                var ports = SystemManagement.GetEnabledSerialPortList()?.Where(o => !o.Contains("WCH USB-SERIAL"))?.ToList() ?? new ();
                List<string> list = new List<string>();
                foreach (var item in ports)
                {
                    // Takes the text from the last '(' onward and strips the brackets, so "USB
                    // Serial Port (COM7)" gives "COM7". A name with no '(' is skipped.
                    if (item.LastIndexOf('(') < 0) continue;
                    var fin = item.Substring(item.LastIndexOf('(')).Replace("(", "").Replace(")", "");
                    // COM1 to COM4 are never offered, even when they are enabled, so only
                    // higher-numbered ports can be chosen.
                    if (fin != "COM1"&& fin != "COM2" && fin != "COM3" && fin != "COM4")
                    {
                        list.Add(fin);
                    }
                }
                if (list.Count > 0)
                {
                    // Sorts numerically by the digits after "COM", so "COM10" and "COM5" compare
                    // as 10 − 5 = 5 and COM5 comes first. If either name has no number after
                    // "COM", the comparer returns 0 and treats the pair as equal.
                    list.Sort((x, y) =>
                    {
                        if(int.TryParse(x?.Replace("COM", ""), out var a) && int.TryParse(y?.Replace("COM", ""), out var b))
                        {
                            return a- b;
                        }
                        return 0;
                    }); 
                    // The lowest-numbered remaining port is reported. Baud rate, data bits, stop
                    // bits and parity are copied from the stored RS232 config only when at least
                    // one port exists.
                    para.PortName = list[0];
                    var config = UserConfigManager.GetRS232Config();
                    para.BaudRate = config.BaudRate;
                    para.DataBits = config.DataBits;
                    para.COMStopBits = config.COMStopBits;
                    para.COMParity = config.COMParity;
                    
                }
            }
            catch
            {               
               
            }
            finally
            {
                // Published once per loop round, whether a port was found, none was found or
                // reading failed.
                NngService.Entity.SystemPubSend(Topic.SystemRS232INfo, para);
            }
        }
        /// <summary>
        /// Answers a low-power request with the three stored auto-off timeouts in seconds, the same
        /// values InitHWNngMsg hands to PowerManager.
        /// </summary>
        private static void GetLowPower(NngCommMsg msg)
        {
            NngLowPower para = new NngLowPower();
            try
            {
                var config = UserConfigManager.GetServiceConfig();                               
                para.AutoBacklightOffTimeSeconds = config.AutoBacklightOffTimeSeconds;
                para.AutoSleepTimeoutSeconds = config.AutoSleepTimeoutSeconds;
                para.AutoPowerOffSeconds = config.AutoPowerOffSeconds;                
            }
            catch(Exception e)
            {
                // If reading the config throws partway through, any timeouts already copied stay
                // in para. IsOK and Msg tell the caller the data is incomplete.
                para.IsOK = false;
                para.Msg = e.Message;
            }
            finally
            {
                // The reply is sent under the request's own method name, on success and on failure
                // alike, so the requester always gets an answer.
                NngService.Entity.RepSend(msg.GetMethodName(), para);
            }
          }
    }
}
