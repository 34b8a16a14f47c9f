/*
 * Keeps a single shared NNG client that issues request/reply calls and listens on two subscriber
 * sockets, routing incoming published messages into NngModelDefine and NngData. InitNng runs on a
 * background task and keeps retrying until the request socket and both subscribers are dialed and
 * subscribed, and only then starts the two receive loops. Each receive loop blocks on its socket,
 * reads the message topic, and hands the message to a per-topic handler. ReqSendAndyRecv sends on
 * the shared request socket and waits for the reply, returning null on any failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;
using ZALVOTRA.Remot.Nng;
using NngInteractiveFramework;

namespace ZALVOTRA.Remote.Nng
{
    public class NngClient
    {
        /// <summary>
        /// The constructor is private, so Entity is the only instance and every caller shares the
        /// same sockets and init state.
        /// </summary>
        private NngClient() { }
        public static readonly NngClient Entity = new NngClient();

        /// <summary>
        /// This is set to true only after every dial, subscription and receive-loop start in
        /// InitNng has succeeded, and it ends the retry loop.
        /// </summary>
        bool _IsInit = false;
        public bool IsInit
        {
            get
            {
                return _IsInit;
            }
        }

        /// <summary>
        /// A single request socket serves every ReqSendAndyRecv call and SetReqReceiveOutTime.
        /// </summary>
        Req req = new Req();
        Sub SystemSub = new Sub();
        Sub ModuleSub { get; set; } = new Sub();

        /// <summary>
        /// 初始化,直到初始化成功
        /// </summary>
        public void InitNng()
        {
            // Runs on a thread-pool task, so InitNng returns at once; callers must poll IsInit to
            // know when the client is ready.
            Task.Run(async () =>
            {
                while (!_IsInit)
                {
                    try
                    {
                        // The options are set before ReqDial, so they are already in force when
                        // the socket connects and are re-applied on each retry.
                        req.SetResendTime(-1);
                        // 默认的发送超时，当前为 1s,这里可以根据实际需求进行调整。
                        req.SetSendOutTime(1000);
                        // 这里如果设置了超时，当请求发送出去之后，如果应答方，迟迟没有回包，REQ 会调用 recv收不到结果。返回值也会随着超时时间而改变。
                        req.SetRecvOutTime(-1);
                        // Any exception here, including one raised by NngFunction.Check, skips the
                        // rest of the block and falls to the catch, which waits 500 ms and retries
                        // from the top.
                        NngFunction.Check(req.ReqDial(ConfigDefine.ReqTcpURI));

                        // 启动高速模块
                        NngFunction.Check(ModuleSub.SubDial(ConfigDefine.ModuleSubTcpURI));
                        // Each subscriber is dialed before its Subscribe calls.
                        NngFunction.Check(ModuleSub.SubscribeAll());

                        // 启动系统模块
                        NngFunction.Check(SystemSub.SubDial(ConfigDefine.SystemSubTcpURI));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SystemRS232INfo.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SystemProtocolINfo.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubEthernet.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SYS_NET_ETHERNET_UPDATED.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubWifi.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SystemPubLive.ToString()));
                        NngFunction.Check(SystemSub.Subscribe(Topic.SYS_SYSTEM_INFO_UPDATED.ToString()));
                        // The LiveData subscribe is redundant, because SubscribeAll above
                        // already takes every topic on ModuleSub. ModuleSubExecute still drops
                        // everything except LiveData.
                        NngFunction.Check(ModuleSub.Subscribe(Topic.LiveData.ToString()));

                        // Screen-check topics go on SystemSub too, so SystemSubRecv receives them,
                        // but SystemSubExecute has no case for them and they fall to the default
                        // branch.
                        SubscribeScreenCheckMsg();


                        /*****监听高速模块返回的数据*****/
                        ModuleSubRecv();

                        /*****监听系统模块返回的数据*****/
                        SystemSubRecv();

                        // 初始化成功。
                        _IsInit = true;
                    }
                    catch (Exception)
                    {
                        _IsInit = false;
                        // Retries repeat every 500 ms with no limit until a full pass succeeds.
                        await Task.Delay(500);
                    }
                }
            });
        }

        /// <summary>
        /// Sub消息订阅接收
        /// </summary>
        /// <returns></returns>
        public NngPubSubCommMsg SubRecv()
        {
            NngPubSubCommMsg msg = null;
            // This blocks on ModuleSub; it is the same read that the ModuleSubRecv loop performs
            // through Entity.
            ModuleSub.SubRecv(ref msg);
            return msg;
        }

        private void ModuleSubRecv()
        {
            // The loop never exits, and any exception from a receive or a handler is swallowed so
            // that the next message is still read.
            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        // 这里是一个死循环阻塞的调用，如果要对应的消息没有返回，那么会一直收下去。
                        // 所以当退出程序的时候，需要调用 Sub::SubUnDial方法，这样，创建的pair对应的消息管道将会被 阻塞在  Sub::Recv 中的Signal。
                        // 将会直接返回。
                        var recvMsg = Entity.SubRecv();
                        // 接收到了消息。
                        ModuleSubExecute(recvMsg);
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }

        private void ModuleSubExecute(NngPubSubCommMsg msg)
        {
            // Only LiveData is handled; every other topic that SubscribeAll delivers is read and
            // then discarded.
            var topic = msg.GetTopic();
            switch (topic)
            {
                case Topic.LiveData:
                    LiveDataListRecv(msg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 实时数据
        /// </summary>
        /// <param name="msg"></param>
        private void LiveDataListRecv(NngPubSubCommMsg msg)
        {
            // The payload is deserialized as a list of NngLiveData and passed to NngModelDefine as
            // it is.
            List<ZALVOTRA.NngComm.BusinessModel.Module.NngLiveData>? nngLiveDatas = msg.GetNngModel<List<ZALVOTRA.NngComm.BusinessModel.Module.NngLiveData>>();
            NngModelDefine.Entity.UpdataLiveDataList(nngLiveDatas);
        }

        private void SubscribeScreenCheckMsg()
        {
            NngFunction.Check(SystemSub.Subscribe(Topic.ScreenCheckStatus.ToString()));
            NngFunction.Check(SystemSub.Subscribe(Topic.ScreenCheckComplete.ToString()));
            NngFunction.Check(SystemSub.Subscribe(Topic.ScreenCheckData.ToString()));
            NngFunction.Check(SystemSub.Subscribe(Topic.ScreenCheckRunStatus.ToString()));
            NngFunction.Check(SystemSub.Subscribe(Topic.ScreenCheckChecked.ToString()));
        }

        public NngCommMsg ReqSendAndyRecv(MethodName methodName, SerializeType serializeType = SerializeType.Json)
        {
            // Methods that take no arguments send an empty object as their model.
            return ReqSendAndyRecv(methodName, new object(), serializeType);
        }

        public NngCommMsg ReqSendAndyRecv<T>(MethodName methodName, T model, SerializeType serializeType = SerializeType.Json)
        {
            try
            {
                // With the receive timeout at -1 as set in InitNng, RepRecv waits until a reply
                // arrives unless SetReqReceiveOutTime has changed it.
                NngFunction.Check(req.ReqSend(methodName, model, serializeType));
                // 如果没有设置超时，发送请求，如果没有回包，就会一直卡在这一步，如果设置的超时，无论如何，recv 会有返回值。
                NngCommMsg reqReceiveMsg = null;
                NngFunction.Check(req.RepRecv(ref reqReceiveMsg));
                // 此时，c 已经收到了s 的返回值。
                return reqReceiveMsg;
            }
            catch (Exception)
            {
                // Any send or receive failure, including a nonzero code passed to
                // NngFunction.Check, gives null, so callers must check for null before reading the
                // reply.
                return null;
            }
        }
        /// <summary>
        /// 设置发送响应超时
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public int SetReqReceiveOutTime(int ms)
        {
            // Returns the value from the Req call; it applies to every later request because the
            // socket is shared.
            return req.SetRecvOutTime(ms);
        }

        public void SystemSubRecv()
        {

            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        // 这里是一个死循环阻塞的调用，如果要对应的消息没有返回，那么会一直收下去。
                        // 所以当退出程序的时候，需要调用 Sub::SubUnDial方法，这样，创建的pair对应的消息管道将会被 阻塞在  Sub::Recv 中的Signal。
                        // 将会直接返回。
                        NngPubSubCommMsg msg = null;
                        // The returned code is not checked; SystemSubExecute is called with
                        // whatever msg holds, and any exception it throws is swallowed by the
                        // catch below.
                        var code = SystemSub.SubRecv(ref msg);
                        // 接收到了消息。
                        SystemSubExecute(msg);
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }

        public void SystemSubExecute(NngPubSubCommMsg msg)
        {
            var topic = msg.GetTopic();
            switch (topic)
            {
                case Topic.SystemRS232INfo:
                    NngData.UpdateR232(msg);
                    break;
                case Topic.SystemProtocolINfo:
                    NngData.UpdateProtocol(msg);
                    break;
                case Topic.SystemPubEthernet:
                    EthernetExecute(msg); break;
                // Both Ethernet topics replace the stored Ethernet list, but this one also raises
                // the IP-address-changed notification.
                case Topic.SYS_NET_ETHERNET_UPDATED:
                    EthernetIPAddressChangedExecute(msg);
                    break;
                case Topic.SystemPubWifi:
                    WifiExecute(msg);
                    break;
                case Topic.SystemPubLive:
                    // SystemPubLive messages update the DIO state in NngModelDefine.
                    NngModelDefine.Entity.UpdateNngDIO(msg);
                    break;
                case Topic.SYS_SYSTEM_INFO_UPDATED:
                    NngModelDefine.Entity.UpdateSystemInfoHandle(msg);
                    break;
                default:
                    break;
            }
        }

        void EthernetIPAddressChangedExecute(NngPubSubCommMsg msg)
        {
            try
            {
                NngEthernets aEthernets = msg.GetNngModel<NngEthernets>();
                // The list is replaced before OnIPAddressChangedHandle runs, so handlers see the
                // new addresses.
                NngModelDefine.Entity.NngEthernetListEntity = aEthernets.Enthernets;
                NngModelDefine.Entity.OnIPAddressChangedHandle();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 以太网
        /// </summary>
        void EthernetExecute(NngPubSubCommMsg msg)
        {
            // Any failure to deserialize or store the payload is swallowed, and the previous list
            // stays in place.
            try
            {
                NngEthernets aEthernets = msg.GetNngModel<NngEthernets>();
                NngModelDefine.Entity.NngEthernetListEntity = aEthernets.Enthernets;
            }
            catch (Exception)
            {
            }
        }
        void WifiExecute(NngPubSubCommMsg msg)
        {
            try
            {
                NngWifi aDerivedWifi = msg.GetNngModel<NngWifi>();
                // This reads the stored Wi-Fi model before it is replaced, so a null NngWifiEntity
                // throws here, and the catch below drops the update.
                bool wifiIsConnectBefore = NngModelDefine.Entity.NngWifiEntity.WiFiIsConnected;


                NngModelDefine.Entity.NngWifiEntity = aDerivedWifi;
                // Handlers are raised after the new model is stored, and they receive the same
                // object.
                NngModelDefine.Entity.OnWifiReceivedChangeHandle(aDerivedWifi);
            }
            catch (Exception)
            {
            }
        }
    }
}
