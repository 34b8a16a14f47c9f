/*
 * Connects the UI to an nng back end through one shared instance that holds three sockets: two
 * subscribers and one request socket. InitNng creates and dials the sockets, sets up the
 * subscriptions and starts two background loops. Each loop waits on one subscriber, routes each
 * message by topic, and passes the decoded model to NngModelDefine.Entity, which holds the shared
 * device state and raises its handlers. Requests go out synchronously through ReqSendAndyRecv,
 * which sends and then reads the paired reply. GetSystemInitialization uses it to seed system
 * info, battery and DIO state. InitNng must run before any receive or request, because the sockets
 * are null until then.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZALVOTRA.Common;
using Selbera.Log;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.BusinessModel.Module;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.NngComm.BusinessModel.Exam;
using System.Windows;
using PrinoTo.Framework;
using ZALVOTRA.NngComm.Protocols;
using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace Nng
{
    /// <summary>
    /// Model Transfer System to Nng  核心类
    /// </summary>
    public class NngClient
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so every caller, including both
        /// receive loops, works through this object and its sockets.
        /// </summary>
        public static readonly NngClient Entity = new NngClient();

        /// <summary>
        /// 初始化Nng设备
        /// </summary>
        /// <returns></returns>
        public bool InitNng()
        {
            // Any exception in the setup, including one from a Check call, makes InitNng return
            // false with IsInitialize still false; steps that already ran are not reversed.
            try
            {
                ModuleSub = new Sub();
                SystemReq = new Req();
                SystemSub = new Sub();

                // The request socket's timing is set before it is dialed; the receive timeout can
                // be changed later through SetReqReceiveOutTime.
                SystemReq.SetResendTime(-1);
                SystemReq.SetSendOutTime(1000);
                SystemReq.SetRecvOutTime(-1);

                // ModuleSub takes every topic, but ModuleSubExecute handles only LiveData.
                NngFunction.Check(ModuleSub.SubDial(ConfigDefine.ModuleSubTcpURI));
                NngFunction.Check(ModuleSub.SubscribeAll());

                NngFunction.Check(SystemSub.SubDial(ConfigDefine.SystemSubTcpURI));
                NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubEthernet.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_NET_ETHERNET_UPDATED.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubBattery.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_BATTERY_STATE_CHANGED.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubWifi.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_USB_INSERTED.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_USB_REMOVED.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_POWER_UPDATE.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubLive.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_POWER_ON.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_POWER_OFF.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SYS_SYSTEM_INFO_UPDATED.ToString()));
                NngFunction.Check(SystemSub.Subscribe(Topic.SystemRS232INfo.ToString()));

                NngFunction.Check(ModuleSub.Subscribe(Topic.LiveData.ToString()));

                // The loops start only after every subscription above has succeeded; a throw in
                // any earlier step keeps them from starting.
                ModuleSubRecv();
                SystemSubRecv();
                NngFunction.Check(SystemReq.ReqDial(ConfigDefine.ReqTcpURI));

                IsInitialize = true;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Becomes true only at the end of a successful InitNng; the catch path leaves it false.
        /// </summary>
        public bool IsInitialize { get; set; } = false;
        /// <summary>
        /// These stay null until InitNng assigns them. ModuleSub feeds ModuleSubRecv through
        /// SubRecv, SystemSub feeds SystemSubRecv, and SystemReq carries every request-reply
        /// exchange.
        /// </summary>
        private Sub ModuleSub { get; set; }
        private Req SystemReq { get; set; }
        private Sub SystemSub { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        private NngClient() { }

        /// <summary>
        /// ModuleSub接收线程
        /// </summary>
        private void ModuleSubRecv()
        {
            // Runs as a thread-pool task with no exit condition; each pass waits in SubRecv for
            // the next message, and any exception from receiving, decoding or dispatch is logged
            // before the loop moves on to the next message.
            Task.Run(async () =>
            {
                while(true)
                {
                    try
                    {
                        // Reads through the public SubRecv, which receives from ModuleSub.
                        NngPubSubCommMsg msg = Entity.SubRecv();

                        ModuleSubExecute(msg);
                    }
                    catch(Exception ex)
                    {
                        LogHelper.Exception(ex);
                    }
                }
            });
        }

        /// <summary>
        /// ModuleSub执行方法
        /// </summary>
        /// <param name="msg"></param>
        private void ModuleSubExecute(NngPubSubCommMsg msg)
        {
            // Topics other than LiveData are dropped.
            Topic topic = msg.GetTopic();

            switch(topic)
            {
                case Topic.LiveData:
                    LiveDataListRecv(msg);
                    break;
            }
        }

        /// <summary>
        /// 接收实时数据列表
        /// </summary>
        /// <param name="msg"></param>
        private void LiveDataListRecv(NngPubSubCommMsg msg)
        {
            // Decodes the payload as a list of NngLiveData and passes the whole list to the shared
            // model in one call; a decode failure is caught and logged by the loop in
            // ModuleSubRecv.
            List<NngLiveData> liveDataList = msg.GetNngModel<List<NngLiveData>>();

            NngInteractiveFramework.NngModelDefine.Entity.UpdataLiveDataList(liveDataList);
        }

        /// <summary>
        /// SystemSub接收线程
        /// </summary>
        private void SystemSubRecv()
        {
            // Same loop shape as ModuleSubRecv, but it reads SystemSub directly; errors not caught
            // inside a handler are logged here, and the loop continues.
            Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        // Starts null and is filled by the ref call below.
                        NngPubSubCommMsg msg = null;

                        SystemSub.SubRecv(ref msg);

                        SystemSubExecute(msg);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception(ex);
                    }

                }
            });
        }

        /// <summary>
        /// SystemSub执行方法
        /// </summary>
        /// <param name="msg"></param>
        public void SystemSubExecute(NngPubSubCommMsg msg)
        {
            // Dispatches by topic, and topics with no case are ignored. Some cases decode the
            // message in a private handler here, while others pass the raw message for
            // NngModelDefine.Entity to decode. The method is public, so a message can also be fed
            // in from outside the loop.
            switch (msg.GetTopic())
            {
                case Topic.SystemPubEthernet:
                    EthernetExecute(msg);
                    break;
                case Topic.SYS_NET_ETHERNET_UPDATED:
                    EthernetIPAddressChangedExecute(msg);
                    break;
                case Topic.SystemPubBattery:
                    BatteryInfoUpdatedExecute(msg);
                    break;
                case Topic.SYS_BATTERY_STATE_CHANGED:
                    BatteryOnlineStatusChangedExecute(msg);
                    break;
                case Topic.SystemPubWifi:
                    WifiExecute(msg);
                    break;
                case Topic.SYS_USB_INSERTED:
                    UsbStorageInsertedExecute(msg);
                    break;
                case Topic.SYS_USB_REMOVED:
                    UsbStorageRemovedExecute(msg);
                    break;
                case Topic.SYS_POWER_UPDATE:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateNngPower(msg);
                    break;
                case Topic.SystemPubLive:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateNngDIO(msg);
                    break;
                // For power on and power off, the DIO state is updated from the message before the
                // power handler runs.
                case Topic.SYS_POWER_ON:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateNngDIO(msg);
                    NngInteractiveFramework.NngModelDefine.Entity.PowerOnHandle();
                    break;
                case Topic.SYS_POWER_OFF:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateNngDIO(msg);
                    NngInteractiveFramework.NngModelDefine.Entity.PowerOffHandle();
                    break;
                case Topic.SYS_SYSTEM_INFO_UPDATED:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateSystemInfoHandle(msg);
                    break;
                case Topic.SystemRS232INfo:
                    NngInteractiveFramework.NngModelDefine.Entity.UpdateRS232(msg);
                    break;
            }
        }



        /// <summary>
        /// USB储存插入处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void UsbStorageInsertedExecute(NngPubSubCommMsg msg)
        {
            // Decoding and the handler call share one try, so a decode failure skips the handler
            // and is only logged; the other private handlers below follow the same pattern.
            try
            {
                NngUsbStorageInserted usbStorageInserted = msg.GetNngModel<NngUsbStorageInserted>();

                NngInteractiveFramework.NngModelDefine.Entity.UsbStorageInsertedHandle(usbStorageInserted);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// USB储存删除处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void UsbStorageRemovedExecute(NngPubSubCommMsg msg)
        {
            try
            {
                NngUsbStorageDelete usbStorageRemoved = msg.GetNngModel<NngUsbStorageDelete>();

                NngInteractiveFramework.NngModelDefine.Entity.UsbStorageRemovedHandle(usbStorageRemoved);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// Wifi接收处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void WifiExecute(NngPubSubCommMsg msg)
        {
            try
            {
                // The newly decoded Wifi model replaces the shared one before the change handler
                // is called with it.
                NngWifi nngWifi = msg.GetNngModel<NngWifi>();

                bool isConnected = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WiFiIsConnected;

                NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity = nngWifi;

                NngInteractiveFramework.NngModelDefine.Entity.OnWifiReceivedChangeHandle(nngWifi);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 电池在线状态改变处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void BatteryOnlineStatusChangedExecute(NngPubSubCommMsg msg)
        {
            try
            {
                // Uses the same model type and the same stored field as BatteryInfoUpdatedExecute;
                // only the handler it raises differs.
                NngBattery battery = msg.GetNngModel<NngBattery>();

                NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity = battery;

                NngInteractiveFramework.NngModelDefine.Entity.BatteryOnlineStatusChangedHandle();


            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 电池信息更新处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void BatteryInfoUpdatedExecute(NngPubSubCommMsg msg)
        {
            try
            {
                NngBattery battery = msg.GetNngModel<NngBattery>();

                NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity = battery;

                NngInteractiveFramework.NngModelDefine.Entity.OnBatteryInfoUpdatedHandle();
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 以太网IP地址改变处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void EthernetIPAddressChangedExecute(NngPubSubCommMsg msg)
        {
            try
            {
                // Stores only the Enthernets list from the decoded wrapper, then raises the
                // IP-change handler.
                NngEthernets nngEthernetList = msg.GetNngModel<NngEthernets>();

                NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity = nngEthernetList.Enthernets;

                NngInteractiveFramework.NngModelDefine.Entity.OnIPAddressChangedHandle();
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 以太网处理函数
        /// </summary>
        /// <param name="msg"></param>
        private void EthernetExecute(NngPubSubCommMsg msg)
        {
            try
            {
                NngEthernets nngEthernetList = msg.GetNngModel<NngEthernets>();

                // Unlike SYS_NET_ETHERNET_UPDATED, this updates state without raising a change
                // handler.
                NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity = nngEthernetList.Enthernets;
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 接收
        /// </summary>
        /// <returns></returns>
        public NngPubSubCommMsg SubRecv()
        {
            // Receives from ModuleSub into a local and returns it; the ModuleSubRecv loop calls
            // this on every pass.
            NngPubSubCommMsg msg = null;

            ModuleSub.SubRecv(ref msg);

            return msg;
        }

        /// <summary>
        /// 設置Req接收超時
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public int SetReqReceiveOutTime(int ms)
        {
            // Returns the socket's status code unchanged instead of passing it through Check, so
            // the caller must inspect it.
            return SystemReq.SetRecvOutTime(ms);
        }

        /// <summary>
        /// 发送请求和回复
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public NngCommMsg ReqSendAndyRecv(MethodName methodName, SerializeType serializeType = SerializeType.Json)
        {
            // Sends an empty object as the payload, for methods that take no arguments.
            return ReqSendAndyRecv(methodName, new object(), serializeType);
        }

        /// <summary>
        /// 发送请求和回复
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public NngCommMsg ReqSendAndyRecv<T>(MethodName methodName, T model, SerializeType serializeType = SerializeType.Json)
        {
            NngCommMsg reply = null;

            try
            {
                // Send and receive run back to back on the single SystemReq socket, so each reply
                // is read right after its own request; if either step throws, the catch below
                // builds the result.
                NngFunction.Check(SystemReq.ReqSend(methodName, model, serializeType));

                NngFunction.Check(SystemReq.RepRecv(ref reply));

                return reply;
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);

                // On failure, callers get a reply with IsOK false and the exception text in Msg
                // instead of an exception, so they must check IsOK.
                reply = new NngCommMsg(0, 0, string.Empty, new byte[0])
                {
                    IsOK = false,
                    Msg = ex.Message
                };

                return reply;
            }
        }

        /// <summary>
        /// 获取系统初始化
        /// </summary>
        /// <returns></returns>
        public bool GetSystemInitialization()
        {
            // Sends a request with no payload and decodes the reply as NngSystemInitialization;
            // the IsOK checked below comes from that decoded model.
            NngSystemInitialization systemInitialization = Entity.ReqSendAndyRecv(MethodName.GetSystemInitialization).
                GetNngModel<NngSystemInitialization>();

            // Only a successful reply overwrites system info, battery and DIO in the shared model;
            // otherwise the earlier values stay.
            if (systemInitialization.IsOK)
            {
                NngInteractiveFramework.NngModelDefine.Entity.NngSystemInfoEntity = systemInitialization.SytemInfo;
                NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity = systemInitialization.Battery;
                NngInteractiveFramework.NngModelDefine.Entity.NngDIOEntity = systemInitialization.DIO;
            }

            return systemInitialization.IsOK;
        }

    }
}
