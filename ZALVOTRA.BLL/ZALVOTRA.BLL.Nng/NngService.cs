/*
 * Owns the service's one Rep socket and two Pub sockets, and runs the request loop. Start listens
 * on every address. Run then receives a request, hands it to the handler registered in
 * RepCommands, and blocks until RepSend or Stop sets the replied event, so Rep answers one request
 * at a time. Pub sends do not touch that event.
 */
using System;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

namespace ZALVOTRA.BLL.Nng
{
    /// <summary>
    /// 后台服务的 NNG 端点：Rep 应答请求，模块/系统两个 Pub 各在 TCP 与进程内地址上发布。
    /// </summary>
    public class NngService
    {
        public static NngService Entity { get; } = new NngService();

        private readonly Rep rep = new Rep();
        private readonly Pub modulePub = new Pub();
        private readonly Pub systemPub = new Pub();

        /// <summary>
        /// 监听 Rep 与两个 Pub 的地址，结果码非零时抛出。
        /// </summary>
        public void Start()
        {
            NngFunction.Check(rep.RepListen(ConfigDefine.RepTcpURI));
            NngFunction.Check(modulePub.PubListen(ConfigDefine.ModulePubTcpURI));
            NngFunction.Check(modulePub.PubListen(ConfigDefine.ModulePubInprocURI));
            NngFunction.Check(systemPub.PubListen(ConfigDefine.SystemPubTcpURI));
            NngFunction.Check(systemPub.PubListen(ConfigDefine.SystemPubInprocURI));
        }

        private readonly ManualResetEventSlim replied = new ManualResetEventSlim(false);
        /// <summary>
        /// Volatile so that the loop thread sees the flag when Stop sets it from another thread.
        /// </summary>
        private volatile bool stopped;

        /// <summary>
        /// 接收循环：按方法名在 RepCommands 中找到处理函数并执行，处理函数负责回复；
        /// 未登记的方法名与在自身 try 之外抛出的处理函数回复 IsOK=false。
        /// 下一个请求在上一个请求的回复发出后才接收（async 处理函数在第一个 await 处就返回）。Stop 后返回。
        /// </summary>
        public void Run()
        {
            while (!stopped)
            {
                NngCommMsg msg = null;
                // A failed receive yields no message and the loop tries again; once Stop has set
                // the flag, the next pass exits.
                if (rep.RepRecv(ref msg) != 0)
                    continue;
                // Reset before dispatch, so that only a reply to this request releases the wait.
                replied.Reset();
                Dispatch(msg);
                replied.Wait();
            }
        }

        /// <summary>
        /// 关闭三个端点，Run 随之返回。
        /// </summary>
        public void Stop()
        {
            stopped = true;
            rep.Close();
            modulePub.Close();
            systemPub.Close();
            // Set last, to release a Run that is still waiting for a reply that will not come.
            replied.Set();
        }

        private void Dispatch(NngCommMsg msg)
        {
            if (!Enum.TryParse<MethodName>(msg.MethodNameStr, out var name) || !RepCommands.Commands.TryGetValue(name, out var handler))
            {
                RepSend(msg.GetMethodName(), new NngReplyMsg { IsOK = false, Msg = "Unknown method " + msg.MethodNameStr });
                return;
            }
            try
            {
                handler(msg);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{msg.MethodNameStr}: {ex}");
                // A handler that replied and then threw has already set the event, and this check
                // keeps the request from getting a second reply.
                if (!replied.IsSet)
                    RepSend(msg.GetMethodName(), new NngReplyMsg { IsOK = false, Msg = ex.Message });
            }
        }

        public int RepSend<T>(MethodName methodName, T model, SerializeType serializeType = SerializeType.Json)
        {
            int result = rep.RepSend(methodName, model, serializeType);
            replied.Set();
            return result;
        }

        public int ModulePubSend<T>(Topic topic, T model, SerializeType serializeType = SerializeType.Json)
            => modulePub.PubSend(topic, model, serializeType);

        public int SystemPubSend<T>(Topic topic, T model, SerializeType serializeType = SerializeType.Json)
            => systemPub.PubSend(topic, model, serializeType);
    }
}
