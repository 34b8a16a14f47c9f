/*
 * Answers remote requests that arrive over NNG. InitRemoteCommands registers handler functions in
 * RemoteCommands.Commands, keyed by command id, and NngRemoteCommandExecute later looks up and
 * runs the handler for each incoming request. Every reply goes back through
 * NngService.Entity.RepSend as MessagePack, under the incoming message's method name. The handlers
 * list online channels, pass raw command text to a pressure or HT module or straight to a serial
 * port, and read battery, screen-lock, serial-number and version data. Feature-config get and set
 * are separate message handlers that send their own replies. Each handler catches its own
 * exceptions and returns IsOK = false with the exception message.
 */
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLLCommon;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.System;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.Remote;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Business.THModule;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.OS;
using Obdalio.OS.WIFI;
using Obdalio.OS.WIFI.Win_32.Interop;
using Obdalio.Platform.Aaeon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace ZALVOTRA.BLL.NngManeger
{
    public partial class NngMgr
    {

        #region 获取当前所有的modules信息，包含类型编号，在线状态等

        /// <summary>
        /// Builds a flat list with two entries for each online module that is not HT: the value
        /// GetChannelNumber derives from the module name, then the pressure type. For example, an
        /// online pressure module and one other online module give [number, PType, number,
        /// "Unkown"].
        /// </summary>
        public static NngRemoteResponse GetOnlineChannelType(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                List<IModuleDirectConnectionService> modules = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                foreach (var item in modules)
                {
                    // Offline modules are left out, so the list describes only channels that can
                    // currently respond.
                    if (item.Module.IsOnline == false) continue;

                    if (item.Module.ModuleCategory == ModuleCategory.HT) continue;

                    if (item.Module is TelveriaPressureModule)
                    {
                        TelveriaPressureModule pModule = (TelveriaPressureModule)item.Module;

                        response.ResponseData.Add(GetChannelNumber(item.Module.Name));
                        response.ResponseData.Add(pModule.Channel.SelectedPressureFunctionalItem.PType.ToString());
                    }
                    else
                    {
                        response.ResponseData.Add(GetChannelNumber(item.Module.Name));
                        response.ResponseData.Add("Unkown");
                    }
                }
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }

            return response;
        }
        #endregion

        #region RemoteCommands
        /// <summary>
        /// Must run before any request is dispatched, or the lookup in NngRemoteCommandExecute
        /// finds no handler. It registers the forward command here, then the system and channel
        /// groups.
        /// </summary>
        public static void InitRemoteCommands()
        {
            RemoteCommands.Commands.Add(NngRemoteCommand.ForwardCommand, ForwardCommand);
            InitRemoteCommands_System();
            InitRemoteCommands_Channel();
        }
        // 执行新远程命令
        private static void NngRemoteCommandExecute(NngCommMsg msg)
        {
            // Stays null only if an exception is thrown before a response is built; the catch then
            // replaces it, so the finally block sends a real object.
            NngRemoteResponse response = null;
            try
            {
                NngRemoteRequest request = msg.GetNngModel<NngRemoteRequest>();
                // Exceptions from a failed lookup or from deserializing the request fall through
                // to the catch and are sent back as an error reply.
                Func<NngRemoteRequest, NngRemoteResponse>? cmd = RemoteCommands.Commands[request.Command];
                if (cmd == null)
                {
                    response = new NngRemoteResponse() { IsOK = false, Msg = "RemoteCommands  Unkown" };
                }
                else
                {
                    response = cmd.Invoke(request);
                }
            }
            catch (Exception ex)
            {
                response = new NngRemoteResponse() { IsOK = false, Msg = ex.Message };
            }
            finally
            {
                // Sent from finally so the requester always gets a reply, whether the handler
                // succeeded, was missing or threw.
                NngService.Entity.RepSend<NngRemoteResponse>(msg.GetMethodName(), response, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// 转发命令
        /// 以一个返回的metadata返回  必须返回2个参数与之前的版本相适配  data1=原始返回字符串，data2=原始返回字符串，跟v4.5.0版本的一致。
        /// 为了兼容，2个数据都返回原始数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static NngRemoteResponse ForwardCommand(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                // Parameter 0 is the raw command text and parameter 1 is the channel index. A
                // missing parameter or a non-numeric index throws and is reported through the
                // catch.
                string command = request.CommandParameter[0];
                int index = Convert.ToInt32(request.CommandParameter[1]);
                string raw1 = string.Empty;
                string raw2 = string.Empty;
                List<IModuleDirectConnectionService> modules = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetServices();
                // Modules are matched by the name "CH" plus the index; for example, index 3 looks
                // for "CH3".
                var module = modules.FirstOrDefault(o => o.Module.Name == $"CH{index}");
                if (module == null)
                {
                    // With no matching module, the fallback is a COM port whose ChannelIndex
                    // equals the requested index, so raw serial devices can be reached without a
                    // module object.
                    List<COMInfo> coms = ZALVOTRA.BLL.Modules.ModuleManager.Instance.GetCOMs();
                    var com = coms.FirstOrDefault(o => o.ChannelIndex == index);
                    if (com != null)
                    {
                        // A new port is built on every call at 4800 baud, no parity, 8 data bits
                        // and two stop bits. ForwardComCommand closes it when it finishes.
                        SerialPort serial = new SerialPort(com.PortName, 4800, Parity.None, 8, StopBits.Two);
                        var data = ForwardComCommand(serial, command);
                        response.ResponseData.Add(data);
                        response.ResponseData.Add(data);
                    }
                    else
                    {
                        response.IsOK = false;
                        response.Msg = "Execute Error";
                    }
                }
                else
                {
                    // Only pressure and HT modules can forward. Any other module type gives an
                    // error reply with no data entries.
                    if (module.Module is TelveriaPressureModule)
                    {
                        TelveriaPressureModule pressModule = (TelveriaPressureModule)module.Module;
                        pressModule.PMCommands.ForwardCommand(command, out raw1, out raw2);
                        response.ResponseData.Add(raw1);
                        response.ResponseData.Add(raw2);
                    }
                    else if (module.Module is HTModule)
                    {
                        HTModule ht = (HTModule)module.Module;
                        ht.HTMCommands.ForwardCommand(command, out raw1, out raw2);
                        response.ResponseData.Add(raw1);
                        response.ResponseData.Add(raw2);
                    }
                    else
                    {
                        response.IsOK = false;
                        response.Msg = "Execute Error";
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
                return response;
            }
        }

        /// <summary>
        /// 转发COM命令，没有协议封装
        /// </summary>
        private static string ForwardComCommand(SerialPort serial, string cmd)
        {
            // Returns whatever text arrived within the read window, or an empty string if writing
            // or reading throws. An exception from Open is outside the try, so it reaches the
            // caller's catch instead.
            string resp = string.Empty;
            if (!serial.IsOpen)
            {
                serial.Open();
            }
            try
            {
                // Clearing both buffers first keeps stale bytes from an earlier exchange out of
                // this reply.
                serial.DiscardInBuffer();
                serial.DiscardOutBuffer();

                // The command is sent with CR LF appended and with no other framing.
                serial.Write(cmd + "\r\n");
                List<byte> buffer = new List<byte>();
                var ticks = DateTime.Now.Ticks;
                while (true)
                {
                    // Polls every 20 ms and appends whatever bytes are waiting, so a reply split
                    // over several reads is joined in order.
                    System.Threading.Thread.Sleep(20);
                    if (serial.BytesToRead > 0)
                    {
                        int dateLen = serial.BytesToRead;
                        byte[] data = new byte[dateLen];
                        serial.Read(data, 0, dateLen);
                        buffer.AddRange(data);
                    }
                    // Elapsed time is measured from just after the write. Reading stops once 100
                    // ms have passed (about five polls), so bytes that arrive later are dropped.
                    var dt = DateTime.Now.Ticks - ticks;
                    var milliseconds = TimeSpan.FromTicks(dt).Milliseconds;
                    if (milliseconds >= 100) break;
                }
                // Decoded as ASCII, so any byte above 127 becomes '?'.
                resp = Encoding.ASCII.GetString(buffer.ToArray());
            }
            catch (Exception)
            {
                resp = string.Empty;
            }
            finally
            {
                serial.Close();
            }
            return resp;
        }

        private static string GetBooleanStr(bool b)
        {
            // Encodes true as "1" and false as "0"; GetBooleanFromStr below reverses this.
            return b ? "1" : "0";
        }
        private static bool GetBooleanFromStr(string b)
        {
            // Only the exact string "1" is true; "true", " 1" or null all give false.
            return b == "1";
        }
        private static string GetEnumValueStr<T>(T e) where T : Enum
        {
            // Returns the enum's underlying number as text; for example, a member with value 2
            // gives "2".
            return Convert.ToInt32(e).ToString();
        }
        #endregion



        #region System Commands
        /// <summary>
        /// Registers the serial-number, version, screen-lock and battery commands.
        /// </summary>
        public static void InitRemoteCommands_System()
        {
            RemoteCommands.Commands.Add(NngRemoteCommand.GetSN, GetSN);
            RemoteCommands.Commands.Add(NngRemoteCommand.GetVersion, GetVersion);

            RemoteCommands.Commands.Add(NngRemoteCommand.GetSystemScreenLock, GetSystemScreenLock);
            RemoteCommands.Commands.Add(NngRemoteCommand.SetSystemScreenLock, SetSystemScreenLock);

            RemoteCommands.Commands.Add(NngRemoteCommand.GetSystemBatteryOnline, GetSystemBatteryOnline);
            RemoteCommands.Commands.Add(NngRemoteCommand.GetSystemBatteryInformation, GetSystemBatteryInfomation);

        }

        /// <summary>
        /// Returns four entries in a fixed order: online flag, remaining capacity, voltage and
        /// current.
        /// </summary>
        private static NngRemoteResponse GetSystemBatteryInfomation(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                response.ResponseData.Add(BatteryManager.IsOnline.ToString());
                response.ResponseData.Add(BatteryManager.RemainingCapacity.ToString());
                // MilliVoltage is divided by 1000 to give volts before rounding to
                // BatteryAmendmentDigit places; for example, 12345 becomes 12.345 before rounding.
                response.ResponseData.Add(Round(BatteryManager.MilliVoltage / 1000.0, BatteryAmendmentDigit));
                response.ResponseData.Add(BatteryManager.Current.ToString());
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            return response;
        }

        private static NngRemoteResponse GetSystemBatteryOnline(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                // bool.ToString gives "True" or "False", not the "1"/"0" form of GetBooleanStr.
                response.ResponseData.Add(BatteryManager.IsOnline.ToString());
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// This is the value GetSystemScreenLock reports, and it starts as false.
        /// </summary>
        private static bool IsLockScreen { get; set; } = false;

        private static NngRemoteResponse SetSystemScreenLock(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                bool b;
                // bool.TryParse accepts only "true" or "false" (any case, surrounding spaces
                // allowed), so "1" is rejected.
                if (bool.TryParse(request.CommandParameter[0], out b))
                {
                    SetScreenLock(b);
                }
                else
                {
                    // A value that will not parse sets IsOK to false but leaves Msg unset.
                    response.IsOK = false;
                }
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            return response;
        }
        private static NngRemoteResponse GetSystemScreenLock(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                // Reports IsLockScreen, so the result matches the last lock request only if
                // SetScreenLock updates that property.
                response.ResponseData.Add(IsLockScreen.ToString());
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }

            return response;
        }

        public static NngRemoteResponse GetSN(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                // The serial number comes from the manufacturer product-info config, not from the
                // hardware.
                ProductInfoConfig config = MfrConfigManager.GetProductInfoConfig();
                response.ResponseData.Add(config.SN);
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static NngRemoteResponse GetVersion(NngRemoteRequest request)
        {
            NngRemoteResponse response = new NngRemoteResponse();
            try
            {
                // "??" is returned when the executable is not found. The relative path resolves
                // against the process's current directory, not the location of this assembly.
                string ver = "??";
                if (File.Exists(@"../ZALVOTRA.exe"))
                {
                    // If ProductVersion is null, the null-conditional chain leaves only the
                    // "ZALVOTRA V" prefix.
                    ver = "ZALVOTRA V" + FileVersionInfo.GetVersionInfo(@"../ZALVOTRA.exe")?.ProductVersion?.Trim();
                }
                response.ResponseData.Add(ver);
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            return response;
        }
        #endregion

        #region NngFeatrueConfig
        /// <summary>
        /// Replies to the incoming message directly, outside the RemoteCommands table, with the
        /// default pressure type as its enum name, the type-change flag and the language list.
        /// </summary>
        public static void GetFeatrueConfig(NngCommMsg request)
        {
            NngFeatrueConfig response = new NngFeatrueConfig();
            try
            {
                string str = string.Empty;
                ProductFeatureConfig productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                response.DefaultPressureType = productFeatureConfig.DefaultPressureType.ToString();
                response.IsSupportPressureTypeChange = productFeatureConfig.IsSupportPressureTypeChange;
                response.Languages = productFeatureConfig.Languages;
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngFeatrueConfig>(request.GetMethodName(), response, SerializeType.MessagePack);
            }
        }

        /// <summary>
        /// The reply echoes the received model. If deserialization fails, the reply is a fresh
        /// object marked with the error.
        /// </summary>
        public static void SetFeatrueConfig(NngCommMsg msg)
        {
            NngFeatrueConfig response = new NngFeatrueConfig();
            try
            {
                response = msg.GetNngModel<NngFeatrueConfig>();
                ProductFeatureConfig productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();
                // Enum.Parse is case-sensitive and also accepts numeric strings. An unknown name
                // throws before SetProductFeatureConfig, so nothing is saved.
                productFeatureConfig.DefaultPressureType = (PressureType)Enum.Parse(typeof(PressureType), response.DefaultPressureType);
                productFeatureConfig.IsSupportPressureTypeChange = response.IsSupportPressureTypeChange;
                productFeatureConfig.Languages = response.Languages;

                // All three fields are written back together through one save.
                MfrConfigManager.SetProductFeatureConfig(productFeatureConfig);
            }
            catch (Exception ex)
            {
                response.IsOK = false;
                response.Msg = ex.Message;
            }
            finally
            {
                NngService.Entity.RepSend<NngFeatrueConfig>(msg.GetMethodName(), response, SerializeType.MessagePack);
            }
        }
        #endregion

        private static List<float> _RealDatas = new List<float>();
        private static List<float> _ReferanceDatas = new List<float>();

        private static bool IsIPC = false;
        private static long LastAdapterChangeTick = long.MaxValue;
        private static bool AdapterChanged = false;

        public static int ScreenCheckCount = 4;
        /// <summary>
        /// Field initializers run in textual order, so the array gets length 4 from
        /// ScreenCheckCount. Changing ScreenCheckCount later does not resize it.
        /// </summary>
        public static int[] ScreenCheckResult = new int[ScreenCheckCount];


        /// <summary>
        /// 监控屏幕检测程序启动的信号
        /// </summary>
        public static EventWaitHandle WatchSCREENCHECKStarted = new EventWaitHandle(false, EventResetMode.AutoReset, OperatingSystem.IsWindows() ? "ZALVOTRA_SCREENCHECK_START" : null);
    }
}
