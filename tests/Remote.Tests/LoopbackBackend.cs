/*
 * One loopback backend shared by the Remote tests. Its constructor points ConfigDefine's URIs at
 * three loopback ports, listens on a reply socket and two publishers, and starts Serve on a
 * background thread. It then initializes the Remote's NNG client and waits for it. Serve answers
 * GetProductInfo with Product and treats any other request as a remote command. It records that
 * command in Received and answers from Replies, which tests fill before asking.
 */
using System.Collections.Concurrent;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Remote;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

namespace Remote.Tests
{
    /// <summary>
    /// A backend on loopback ports 17201-17203 answering the Remote's requests as ZALVOTRA.BLL.NngManeger does
    /// (remote commands in MessagePack) from canned replies; the Remote's NngClient dials it once.
    /// </summary>
    sealed class LoopbackBackend
    {
        /// <summary>
        /// Created once on first use, so the ports are bound and the client is dialed only once per
        /// test run.
        /// </summary>
        public static readonly LoopbackBackend Instance = new LoopbackBackend();

        readonly Rep _Rep = new Rep();
        readonly Pub _ModulePub = new Pub();
        readonly Pub _SystemPub = new Pub();
        public ConcurrentDictionary<NngRemoteCommand, List<string>> Replies { get; } = new ConcurrentDictionary<NngRemoteCommand, List<string>>();
        public ConcurrentQueue<NngRemoteRequest> Received { get; } = new ConcurrentQueue<NngRemoteRequest>();
        public NngProductAbout Product { get; } = new NngProductAbout { ProductFactory = "Maker", ProductModel = "M1", ProductSN = "SN9", ProductFirmwareVersion = "1.2" };

        LoopbackBackend()
        {
            // The URIs are set before NngClient.InitNng below, so the client dials these ports.
            ConfigDefine.ReqTcpURI = "tcp://127.0.0.1:17201";
            ConfigDefine.ModuleSubTcpURI = "tcp://127.0.0.1:17202";
            ConfigDefine.SystemSubTcpURI = "tcp://127.0.0.1:17203";
            NngFunction.Check(_Rep.RepListen(ConfigDefine.ReqTcpURI));
            NngFunction.Check(_ModulePub.PubListen(ConfigDefine.ModuleSubTcpURI));
            NngFunction.Check(_SystemPub.PubListen(ConfigDefine.SystemSubTcpURI));
            // A background thread does not keep the test process alive once the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
            ZALVOTRA.Remote.Nng.NngClient.Entity.InitNng();
            // SpinUntil returns false after 10 s without throwing, so a client that fails to start
            // only shows up as failed requests later.
            SpinWait.SpinUntil(() => ZALVOTRA.Remote.Nng.NngClient.Entity.IsInit, 10000);
        }

        void Serve()
        {
            while (true)
            {
                NngCommMsg msg = null;
                // A failed receive is skipped and the loop waits for the next message.
                if (_Rep.RepRecv(ref msg) != 0)
                    continue;
                if (msg.GetMethodName() == MethodName.GetProductInfo)
                {
                    _Rep.RepSend(MethodName.GetProductInfo, Product);
                    continue;
                }
                // Each remote command is queued before it is answered, so tests can check what was
                // sent, such as a write's parameters.
                var request = msg.GetNngModel<NngRemoteRequest>();
                Received.Enqueue(request);
                var response = new NngRemoteResponse();
                if (Replies.TryGetValue(request.Command, out var data))
                    response.ResponseData = new List<string>(data);
                else
                    response.IsOK = false;
                // Answers under the request's method name, in MessagePack.
                _Rep.RepSend(msg.GetMethodName(), response, SerializeType.MessagePack);
            }
        }
    }
}
