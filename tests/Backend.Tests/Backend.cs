using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.NngManeger;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

namespace Backend.Tests
{
    /// <summary>
    /// One backend per test run (the handler tables can be filled once): config under a temporary
    /// folder, Rep on 6061, system topics on 6002, requests from a Req on 127.0.0.1.
    /// </summary>
    public static class Backend
    {
        private static readonly object LockObj = new object();
        private static bool started;

        public static void Start()
        {
            lock (LockObj)
            {
                if (started) return;
                var root = Path.Combine(Path.GetTempPath(), "zalvotra-backend-tests-" + Environment.ProcessId);
                ConfigDefine.ConfigPath = root;
                ConfigDefine.ConfigPath_Current = Path.Combine(root, ConfigDefine.ConfigCurrentPath);
                ConfigDefine.ConfigPath_Backup = Path.Combine(root, ConfigDefine.ConfigBackupPath);
                ConfigDefine.ConfigPath_Last = Path.Combine(root, ConfigDefine.ConfigLastPath);
                ConfigDefine.ConfigPath_Current_Mfr = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_Mfr);
                ConfigDefine.ConfigPath_Current_User_Default = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Default);
                ConfigDefine.ConfigPath_Current_User_Custom = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Custom);

                Environment.SetEnvironmentVariable("ZALVOTRA_RS232_PORT", "/dev/ttyTEST0");
                NngMgr.InitCommands();
                NngService.Entity.Start();
                NngMgr.InitHWNngMsg();
                Task.Run(() => NngService.Entity.Run());
                started = true;
            }
        }

        /// <summary>
        /// Sends one request and returns the reply (one Req per call, so tests may run in parallel).
        /// </summary>
        public static NngCommMsg Request<T>(MethodName name, T model, SerializeType type = SerializeType.Json)
        {
            Start();
            var req = new Req();
            try
            {
                NngFunction.Check(req.ReqDial("tcp://127.0.0.1:6061"));
                req.SetRecvOutTime(5000);
                NngFunction.Check(req.ReqSend(name, model, type));
                NngCommMsg reply = null;
                NngFunction.Check(req.RepRecv(ref reply));
                return reply;
            }
            finally
            {
                req.Close();
            }
        }

        public static TReply Request<T, TReply>(MethodName name, T model, SerializeType type = SerializeType.Json) where TReply : class, new()
        {
            return Request(name, model, type).GetNngModel<TReply>();
        }

        /// <summary>
        /// Waits for the first message on a system topic that satisfies the condition.
        /// </summary>
        public static T WaitSystemTopic<T>(Topic topic, Func<T, bool> condition, int timeoutMs = 8000) where T : class, new()
        {
            Start();
            var sub = new Sub();
            try
            {
                sub.Subscribe(topic.ToString());
                NngFunction.Check(sub.SubDial("tcp://127.0.0.1:6002"));
                var end = DateTime.Now.AddMilliseconds(timeoutMs);
                while (DateTime.Now < end)
                {
                    NngPubSubCommMsg msg = null;
                    if (sub.SubRecv(ref msg) != 0) continue;
                    var model = msg.GetNngModel<T>();
                    if (condition(model)) return model;
                }
                return null;
            }
            finally
            {
                sub.Close();
            }
        }
    }
}
