/*
 * Registers the request/reply handlers that launch, stop and drive the separate
 * ZALVOTRA.ScreenCheck process, plus the remote-command handlers that report and change settings
 * of online measurement channels. The screen-check test commands are turned into system publish
 * messages on fixed topics and answered with an empty reply. The stored test results pass through
 * the shared ScreenCheckResult buffer, which is written by WriteTestResult and read back by
 * ReadTestResult. GetVirtualValue_kPa combines live channel readings into one absolute kPa value,
 * and GetATM_Value_kPa supplies the atmospheric offset. Channel-related handlers find modules by
 * the number that GetChannelNumber takes from each module name, and they return flat string lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.Remote;
using ZALVOTRA.NngComm.CommMsg;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.THModule;
using Obdalio.Core;
using Obdalio.Log;

namespace ZALVOTRA.BLL.NngManeger;

public partial class NngMgr
{
    /// <summary>
    /// Screen Check Key App End
    /// </summary>
    public static void InitScreenCheckNngMsg()
    {
        //获取存储的测试结果
        RepCommands.Commands.Add(MethodName.Mod_ReadTestResult, ReadTestResult);

        //存储测试结果至ScreenCheck
        RepCommands.Commands.Add(MethodName.Mod_WriteTestResult, WriteTestResult);

        //就绪接收开始写入测试的信号  
        RepCommands.Commands.Add(MethodName.Mod_StartUpScreenCheck, StartUpScreenCheck);
        //关闭ScreenCheck前关闭进程
        RepCommands.Commands.Add(MethodName.Mod_ShutdownScreenCheck, ShutdownScreenCheck);

        // The four registrations below follow the same pattern: each test command maps to a
        // handler that publishes on its own topic and then answers the caller.
        RepCommands.Commands.Add(MethodName.Mod_GoBack, GoBack);
        RepCommands.Commands.Add(MethodName.Mod_LightTest, LightTest);
        RepCommands.Commands.Add(MethodName.Mod_AudioTest, AudioTest);
        RepCommands.Commands.Add(MethodName.Mod_DeadPixelsTest, DeadPixelsTest);
        RepCommands.Commands.Add(MethodName.Mod_TouchTest, TouchTest);
    }

    /// <summary>
    /// Publishes the touch-test topic with payload 0 so the screen-check UI switches view, then
    /// answers the request with an empty reply. The publish happens before the reply, so the caller
    /// is only answered once the UI has been notified.
    /// </summary>
    static void TouchTest(NngCommMsg msg)
    {
        //Screen  Check touch,通知操作设置界面
        NngService.Entity.SystemPubSend(Topic.ScreenCheckTouch, 0);
        //应答主进程，ScreenCheck已完成设置
        NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg());
    }

    /// <summary>
    /// Same publish-then-reply pattern as TouchTest, using the dead-pixel topic.
    /// </summary>
    private static void DeadPixelsTest(NngCommMsg msg)
    {
        //Screen  Check DeadPixels ,通知操作设置界面
        NngService.Entity.SystemPubSend(Topic.ScreenCheckDeadPixels, 0);
        //应答主进程，ScreenCheck已完成设置
        NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg());
    }

    /// <summary>
    /// Same publish-then-reply pattern, using the audio-test topic.
    /// </summary>
    static void AudioTest(NngCommMsg msg)
    {
        //let  ScreenCheck AudioTest,
        NngService.Entity.SystemPubSend(Topic.ScreenCheckAudio, 0);
        //应答主进程，ScreenCheck已完成设置
        NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg());
    }

    /// <summary>
    /// Same publish-then-reply pattern, using the light-test topic.
    /// </summary>
    static void LightTest(NngCommMsg msg)
    {
        //Screen  Check light ,通知操作设置界面
        NngService.Entity.SystemPubSend(Topic.ScreenCheckLight, 0);
        //应答主进程ScreenCheck 已完成设置
        NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg());
    }

    /// <summary>
    ///返回操作。返回是为了和其他的做区分。
    /// </summary>
    /// <param name="msg"></param>
    static void GoBack(NngCommMsg msg)
    {
        //Screen  Check GoBack 
        NngService.Entity.SystemPubSend(Topic.ScreenCheckBack, 0);
        //应答主进程ScreenCheck 已完成设置
        NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg());
    }



    /// <summary>
    /// 通过官方的Process杀死进程。 
    /// </summary>
    /// <param name="msg"></param>
    static void ShutdownScreenCheck(NngCommMsg msg)
    {
        // One reply covers every matching process, so if several match, the last kill decides IsOK
        // and Msg.
        NngReplyMsg replyMsg = new NngReplyMsg();
        string appName = "ZALVOTRA.ScreenCheck";

        // Matching is a case-insensitive substring test on the process name, so any process whose
        // name contains the app name is also killed.
        foreach (Process p in Process.GetProcesses())
        {
            if (p.ProcessName.ToUpper().Contains(appName.ToUpper()))
            {
                try
                {
                    p.Kill();
                    // Waiting for exit means the reply is sent only after the process has actually
                    // gone.
                    p.WaitForExit();//等待进程退出
                    replyMsg.IsOK = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    replyMsg.IsOK = false;
                    replyMsg.Msg = ex.Message;
                }
            }
        }
      
        // 把关闭进程应答传给ScreenCheck
        NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
    }

    static void StartUpScreenCheck(NngCommMsg msg)
    {
        // IsOK in the reply only reflects whether the start and the watchdog setup threw; a
        // Start() that returns false is just logged.
        NngReplyMsg replyMsg = new NngReplyMsg();

        try
        {

            //启动Screen Check 进程
            Process myProcess = new Process();
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.FileName = ConfigDefine.ScreenCheckPath + "//ZALVOTRA.ScreenCheck.exe";
            myProcess.StartInfo.WorkingDirectory = ConfigDefine.ScreenCheckPath;
            myProcess.StartInfo.CreateNoWindow = true;
            if (!myProcess.Start())
            {
                LogHelper.Warn("StartUp Screen Check  Fail");
            }
            // The watchdog runs on a thread-pool task and does not block the reply. It polls the
            // WatchSCREENCHECKStarted signal every 500 ms. Once the signal is set it exits; while
            // the signal stays unset, it restarts the process about every 3 s.
            Task.Run(() =>
            {
                // 当时间间隔超过这个数时，需要重新启动界面   
                long startCountTick = Environment.TickCount;
                string name = "ZALVOTRA.ScreenCheck";
                while (true)
                {
                    // 当进程 启用调用成功后尝试关闭这个线程和工作
                    if (WatchSCREENCHECKStarted.WaitOne(500))
                    {
                        return;
                    }

                    //定时器时间到  时间间隔超过这个数时，需要重新启动界面  
                    if (Environment.TickCount - startCountTick > 3000)
                    {
                        startCountTick = Environment.TickCount;

                        try
                        {
                            //启动新的进程前要清空 name(id)存在的进程
                            foreach (Process p in Process.GetProcesses())
                            {
                                if (p.ProcessName.ToUpper().Contains(name.ToUpper()))
                                {
                                    p.Kill();
                                    p.WaitForExit();//等待进程退出
                                }
                            }

                            myProcess = new Process();
                            myProcess.StartInfo.UseShellExecute = false;
                            myProcess.StartInfo.FileName = ConfigDefine.ScreenCheckPath + "//ZALVOTRA.ScreenCheck.exe";
                            myProcess.StartInfo.CreateNoWindow = true;
                            if (!myProcess.Start())
                            {
                                LogHelper.Warn("StartUpgrade Fail");
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures while killing or relaunching are only logged, and the loop
                            // keeps retrying on the next window.
                            LogHelper.Info("Exception =" + e.ToString());
                        }
                    }

                }
            });

            replyMsg.IsOK = true;
        }
        catch (Exception ex)
        {
            LogHelper.Warn("Exception =" + ex.Message);
            replyMsg.IsOK = false;
            replyMsg.Msg = ex.Message;
        }

        //应答ScreenCheck 启动完成
        LogHelper.Info("StartUp Screen Check end ");
        // The reply is sent even when launching threw, carrying IsOK false and the exception
        // message.
        NngService.Entity.RepSend(msg.GetMethodName(), replyMsg);
    }



    /// <summary>
    /// Copies the first ScreenCheckCount entries of the shared result buffer into a fresh array
    /// model and returns it to the requester.
    /// </summary>
    private static void ReadTestResult(NngCommMsg arg)
    {
        //返回结果
        NngIntgerArrayModel resultData = new NngIntgerArrayModel(ScreenCheckCount);
        try
        {
            // Array.Copy throws if either array is shorter than ScreenCheckCount. That case
            // becomes an error reply rather than an unanswered request.
            Array.Copy(ScreenCheckResult, resultData.IntgerArrayValue, ScreenCheckCount);
        }
        catch (Exception ex)
        {
            resultData.IsOK = false;
            resultData.Msg = ex.Message;
        }
        finally
        {
            // Sending in finally means the requester gets an answer whether or not the copy
            // succeeded.
            NngService.Entity.RepSend(arg.GetMethodName(), resultData);
        }
    }

    /// <summary>
    /// Stores the caller's integer array into the shared result buffer that ReadTestResult later
    /// returns.
    /// </summary>
    private static void WriteTestResult(NngCommMsg arg)
    {
        NngReplyMsg replyMsg = new NngReplyMsg();
        try
        {
            // If the model is missing, result is null and Array.Copy throws ArgumentNullException,
            // which is caught below and turned into an error reply.
            NngIntgerArrayModel result = arg.GetNngModel<NngIntgerArrayModel>()!;
            // Only the first ScreenCheckCount values are kept. A shorter incoming array makes
            // Array.Copy throw, and the buffer is not filled.
            Array.Copy(result.IntgerArrayValue, ScreenCheckResult, ScreenCheckCount);
        }
        catch (Exception ex)
        {
            replyMsg.IsOK = false;
            replyMsg.Msg = ex.Message;
        }
        finally
        {
            NngService.Entity.RepSend(arg.GetMethodName(), replyMsg);
        }
    }

    #region Virtual Channel Calculate

    /// <summary>
    /// Builds one absolute pressure in kPa from the listed channels, looked up by name in the live
    /// data. Any channel that is missing or offline gives null instead of a partial value, and an
    /// unhandled calculation type also yields null.
    /// </summary>
    internal static double? GetVirtualValue_kPa(List<NngLiveData> nngLiveDatas,
        VirtualCHCalculateType calculateType,
        List<ChannelName> activeChanels)
    {
        double? result = null;
        var ValueList = new List<double>();

        switch (calculateType)
        {
            // Difference mode takes channels in list order and stops after two usable readings.
            // For example, with 350 kPa then 120 kPa, the result is 230 kPa.
            case VirtualCHCalculateType.Self_TwoParam:
                foreach (var activeChanel in activeChanels)
                {
                    var item = nngLiveDatas.FirstOrDefault(o => o.Name == activeChanel.ToString());
                    // A missing or offline channel met before two values are collected aborts with
                    // null, even if later channels are fine.
                    if (item != null && item.IsOnline)
                    {
                        var value = Units.Convert(item.Value, Units.GetUnitById(item.UnitID), PressureUnit.kPa);
                        // Gauge readings are made absolute before combining,
                        // e.g. 250 kPa gauge with ATM at 100 kPa gives 350 kPa.
                        if (item.PType == NngPressureType.GaugePressure)
                        {
                            value += GetATM_Value_kPa();
                        }

                        ValueList.Add(value);
                        if (ValueList.Count == 2)
                        {
                            break;
                        }
                    }
                    else
                    {
                        return result;
                    }
                }

                // With only one listed channel, nothing is subtracted and the result stays null.
                if (ValueList.Count > 1)
                {
                    result = ValueList[0] - ValueList[1];
                }

                break;
            // Average mode requires every listed channel to be present and online. For example,
            // 100, 110 and 120 kPa average to 110 kPa.
            case VirtualCHCalculateType.Average:

                foreach (var activeChanel in activeChanels)
                {
                    var item = nngLiveDatas.FirstOrDefault(o => o.Name == activeChanel.ToString());
                    if (item != null && item.IsOnline)
                    {
                        double value = Units.Convert(item.Value, Units.GetUnitById(item.UnitID), PressureUnit.kPa);
                        // Gauge readings are raised by the atmospheric value here as well, so the
                        // average mixes only absolute values.
                        if (item.PType == NngPressureType.GaugePressure)
                        {
                            value += GetATM_Value_kPa();
                        }

                        ValueList.Add(value);
                    }
                    else
                    {
                        return result;
                    }
                }

                // An empty channel list leaves the result null.
                if (ValueList.Count > 0) result = ValueList.Average();

                break;
        }

        return result;
    }
    /// <summary>
    /// Returns atmospheric pressure in kPa for turning gauge readings into absolute ones. The value
    /// comes from a designated pressure module, or from a configured fixed value, depending on the
    /// service configuration.
    /// </summary>
    internal static double GetATM_Value_kPa()
    {
        // This 100 kPa stays in effect when the mode is neither Module nor Fixed, when no module
        // matches, or when the module gives no filtered value.
        double result = 100; // 默认值
        try
        {
            ServiceConfig config = UserConfigManager.GetServiceConfig();
            switch (config.ATMSettingMode)
            {
                case ATMSettingType.Module:
                    List<IModuleDirectConnectionService> items =
                        ModuleManager.Instance.GetServices();
                    // 查找 Id 为大气压模块Id 的项
                    IModuleDirectConnectionService? atmItem = items.FirstOrDefault(o => o.Module.Id == config.ATMModuleId);

                    // A module counts only if its id matches the configured one, it is a pressure
                    // module, and it is flagged as the system atmospheric source.
                    if (atmItem != null && atmItem.Module is TelveriaPressureModule pm &&
                        pm.AsSystemATM)
                    {
                        // The "Filtered" variable of the selected pressure item supplies the
                        // reading. If it is absent or of another type, the 100 kPa default is
                        // kept.
                        var Ppv = pm.Channel.SelectedPressureFunctionalItem.VarMgr["Filtered"] as TPressureVar;
                        if (Ppv != null) result = Ppv.Value_kPa;
                    }

                    break;
                case ATMSettingType.Fixed:
                    result = config.ATMFixedValue_kPa;
                    break;
            }
        }
        catch (Exception)
        {
            // Exceptions from reading the config or looking up modules are passed on to the caller
            // unchanged.
            throw;
        }

        return result;
    }

    #endregion


    /// <summary>
    /// Maps every remote channel command to its handler; each handler takes a request and returns a
    /// response built synchronously.
    /// </summary>
    public static void InitRemoteCommands_Channel()
    {
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel, GetOnlineChannel);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannelPV, GetOnlineChannelPV);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_AllValue, GetOnlineChannelAllValue);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Resolution, GetOnlineChannelResolution);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Resolution, SetOnlineChannelResolution);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Unit, GetOnlineChannelUnit);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Unit, SetOnlineChannelUnit);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Filter, GetOnlineChannelFilter);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Filter, SetOnlineChannelFilter);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Stability, GetOnlineChannelStability);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Stability, SetOnlineChannelStability);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Tare, GetOnlineChannelTare);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Tare, SetOnlineChannelTare);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_PressureHeightCorrection,
            GetOnlineChannelPressureHCorrection);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_PressureHeightCorrection,
            SetOnlineChannelPressureHCorrection);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_ModuleType, GetOnlineChannelModuleCategory);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_ChannelInfo, GetOnlineChannelInfo);
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_SupplementConfig, GetOnlineChannelSupplementConfig);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_SupplementConfig, SetOnlineChannelSupplementConfig);

        // 增加传感器类型配置
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_Type, GetOnlineChannelType);
        RemoteCommands.Commands.Add(NngRemoteCommand.SetOLChannel_Type, SetOnlineChannelType);
        // 设备详情 增加时间 单位ms
        RemoteCommands.Commands.Add(NngRemoteCommand.GetOLChannel_MeasurementInformation, GetOnlineChannelMeasureInfo);
    }


    /// <summary>
    /// Expects two parameters: the channel number, then a PressureType enum name. It applies the
    /// type to every pressure functional item of that channel, keeping each item's unit and digits.
    /// </summary>
    private static NngRemoteResponse SetOnlineChannelType(NngRemoteRequest request)
    {
        NngRemoteResponse result = new NngRemoteResponse();
        try
        {
            List<IModuleDirectConnectionService> items =
                ModuleManager.Instance.GetServices();
            if (request.CommandParameter.Count > 1)
            {
                IModuleDirectConnectionService? item =
                    items.FirstOrDefault(o => GetChannelNumber(o.Module.Name) == request.CommandParameter[0]);
                if (item != null)
                {
                    // This cast throws for a module that is not a pressure module, and the catch
                    // below turns that into an error response.
                    TelveriaPressureModule pm = (TelveriaPressureModule)item.Module;
                    foreach (PressureFunctionalItem? pressureItem in pm.Channel.PressureFunctionalItems)
                    {
                        // Enum.Parse throws on an unknown type name, which is caught below. When
                        // there are several items, the last item's outcome decides IsOK and Msg.
                        if (pressureItem.SetParameters(Enum.Parse<PressureType>(request.CommandParameter[1]), pressureItem.PUnit, pressureItem.PRange.Digits))
                        {
                            // Statistics are reset before saving, so values gathered under the old
                            // type are not carried over.
                            pressureItem.Statistics?.Reset();
                            SavePressureModuleConfig(pressureItem);
                            result.IsOK = true;
                            result.Msg = "设置成功";
                        }
                        else
                        {
                            result.IsOK = false;
                            result.Msg = "设置失败";
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            result.IsOK = false;
            result.Msg = ex.Message;
        }

        return result;
    }

    /// <summary>
    /// For an online channel, returns six entries in this order: channel number, PV text, unit
    /// name, lower range text, upper range text and pressure type. An unknown or offline channel
    /// yields no data.
    /// </summary>
    private static NngRemoteResponse GetOnlineChannelMeasureInfo(NngRemoteRequest request)
    {
        NngRemoteResponse result = new NngRemoteResponse();
        // The parameter must parse as an integer, but the lookup below still compares the raw
        // string.
        if (request.CommandParameter.Count > 0 && int.TryParse(request.CommandParameter[0], out _))
        {
            try
            {
                List<IModuleDirectConnectionService> items = ModuleManager.Instance.GetServices();

                IModuleDirectConnectionService? item =
                    items.FirstOrDefault(o => GetChannelNumber(o.Module.Name) == request.CommandParameter[0]);
                if (item != null && item.Module.IsOnline)
                {
                    TelveriaPressureModule pm = (TelveriaPressureModule)item.Module;
                    result.ResponseData.Add(GetChannelNumber(item.Module.Name));
                    var vr = item.Module.Channels[0].SelectedFunctionalItem.VarMgr.Ref;
                    TVar v = vr.PV;
                    result.ResponseData.Add(v.ValueText);
                    result.ResponseData.Add(Units.GetUnitById(v.Unit.Id).Name);
                    result.ResponseData.Add(pm.Channel.SelectedFunctionalItem.Range.LRVText);
                    result.ResponseData.Add(pm.Channel.SelectedFunctionalItem.Range.URVText);
                    result.ResponseData.Add(pm.Channel.SelectedPressureFunctionalItem.PType.ToString());

                }
            }
            catch (Exception ex)
            {
                result.IsOK = false;
                result.Msg = ex.Message;
            }
        }

        return result;
    }

    /// <summary>
    /// Drops the first two characters of a module name to get its channel number, so "AB12" gives
    /// "12". Names shorter than two characters make Substring throw.
    /// </summary>
    private static string GetChannelNumber(string moduleName)
    {
        return moduleName.Substring(2);
    }

    /// <summary>
    /// Lists the channel numbers of all online modules, one entry per module, in service order.
    /// </summary>
    public static NngRemoteResponse GetOnlineChannel(NngRemoteRequest request)
    {
        NngRemoteResponse result = new NngRemoteResponse();

        try
        {
            List<IModuleDirectConnectionService> items = ModuleManager.Instance.GetServices();
            foreach (var item in items)
            {
                if (item.Module.IsOnline)
                {
                    result.ResponseData.Add(GetChannelNumber(item.Module.Name));
                }
            }
        }
        catch (Exception ex)
        {
            result.IsOK = false;
            result.Msg = ex.Message;
        }

        return result;
    }

    /// <summary>
    /// For each online module, appends three entries: channel number, PV value text and unit id. A
    /// client reads the flat list in groups of three.
    /// </summary>
    public static NngRemoteResponse GetOnlineChannelPV(NngRemoteRequest request)
    {
        NngRemoteResponse result = new NngRemoteResponse();

        try
        {
            List<IModuleDirectConnectionService> items = ModuleManager.Instance.GetServices();
            foreach (var item in items)
            {
                if (item.Module.IsOnline)
                {
                    result.ResponseData.Add(GetChannelNumber(item.Module.Name));
                    // Only the first channel of each module is read.
                    TVar v = item.Module.Channels[0].SelectedFunctionalItem.VarMgr.Ref.PV;
                    result.ResponseData.Add(v.ValueText);
                    result.ResponseData.Add(v.Unit.Id.ToString());
                }
            }
        }
        catch (Exception ex)
        {
            result.IsOK = false;
            result.Msg = ex.Message;
        }

        return result;
    }

    /// <summary>
    /// 增加 仅在线模块数据 
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static NngRemoteResponse GetOnlineChannelAllValue(NngRemoteRequest request)
    {
        NngRemoteResponse result = new NngRemoteResponse();

        try
        {
            List<IModuleDirectConnectionService> items = ModuleManager.Instance.GetServices();
            foreach (var item in items)
            {
                if (item.Module.IsOnline)
                {
                    NngLiveData? nld = null;
                    if (item is PMDirectConnectionService pmd)
                    {
                        nld = GetPMLiveData(pmd);
                    }

                    else if (item is HTMDirectConnectionService htmd)
                    {
                        nld = GetHTMLiveData(htmd);
                    }
                    else
                    {
                        // Other service types are skipped and add nothing, so the flat list stays
                        // aligned for the client.
                        continue;
                    }


                    result.ResponseData.Add(GetChannelNumber(item.Module.Name));

                    result.ResponseData.Add(nld.ValueText);
                    result.ResponseData.Add(nld.UnitID.ToString());
                    // The count is sent before the extras, so the client knows how many triples to
                    // read before the next channel starts.
                    result.ResponseData.Add(nld.NngExtendInfos.Count(o => o.IsCheck).ToString());

                    // The sort is done in place on the live data's list. Because of it, extras are
                    // always sent in tag order, whatever order they were stored in.
                    nld.NngExtendInfos.Sort((a, b) => a.Tag.CompareTo(b.Tag));

                    foreach (var nngExtendInfo in nld.NngExtendInfos)
                    {
                        if (nngExtendInfo.IsCheck)
                        {
                            result.ResponseData.Add(GetEnumValueStr<ExtendInfoType>(nngExtendInfo.Tag));
                            result.ResponseData.Add(nngExtendInfo.Value);
                            result.ResponseData.Add(nngExtendInfo.UnitId.ToString());
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            result.IsOK = false;
            result.Msg = ex.Message;
        }

        return result;
    }
}
