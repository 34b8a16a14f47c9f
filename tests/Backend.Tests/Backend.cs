using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ZALVOTRA.BLL;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

namespace Backend.Tests
{
    /// <summary>
    /// One backend per test process, started by the host's own Main (the handler tables can be filled once), with its
    /// config under a temporary folder and clients on 127.0.0.1. Its endpoints are ConfigDefine's (Rep 6061, live data
    /// 6001, system topics 6002); a test project that runs beside this one moves them first (ConfigDefine.*TcpURI, e.g.
    /// in a module initializer). Linked into the other test projects.
    /// </summary>
    public static class BackendHost
    {
        private static readonly object LockObj = new object();
        private static bool configured;
        private static bool started;

        /// <summary>
        /// The host's Main, once started; it returns when the backend has been told to exit.
        /// </summary>
        public static Task Running { get; private set; }

        /// <summary>
        /// Points every config path of this process at a temporary folder.
        /// </summary>
        public static void UseTempConfig()
        {
            lock (LockObj)
            {
                if (configured) return;
                var root = Path.Combine(Path.GetTempPath(), "zalvotra-tests-" + Environment.ProcessId);
                ConfigDefine.ConfigPath = root;
                ConfigDefine.ConfigPath_Current = Path.Combine(root, ConfigDefine.ConfigCurrentPath);
                ConfigDefine.ConfigPath_Backup = Path.Combine(root, ConfigDefine.ConfigBackupPath);
                ConfigDefine.ConfigPath_Last = Path.Combine(root, ConfigDefine.ConfigLastPath);
                ConfigDefine.ConfigPath_Current_Mfr = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_Mfr);
                ConfigDefine.ConfigPath_Current_User_Default = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Default);
                ConfigDefine.ConfigPath_Current_User_Custom = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Custom);
                configured = true;
            }
        }

        public static void Start()
        {
            lock (LockObj)
            {
                if (started) return;
                UseTempConfig();
                Environment.SetEnvironmentVariable("ZALVOTRA_RS232_PORT", "/dev/ttyTEST0");
                // tzutil (time zone) is a stand-in program under stubs/tzutil.
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "tzutil"))) dir = dir.Parent;
                if (dir != null)
                    Environment.SetEnvironmentVariable("PATH", Path.Combine(dir.FullName, "stubs", "tzutil") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                // Main runs until the backend is told to exit; one that fails at start (e.g. a port in use) throws here.
                Running = Task.Run(() => Program.Main(Array.Empty<string>()));
                Running.Wait(3000);
                started = true;
            }
        }

        private static string Local(string uri) => uri.Replace("*", "127.0.0.1");

        /// <summary>
        /// Sends one request and returns the reply (one Req per call, so tests may run in parallel).
        /// </summary>
        public static NngCommMsg Request<T>(MethodName name, T model, SerializeType type = SerializeType.Json)
        {
            Start();
            var req = new Req();
            try
            {
                Dial(() => req.ReqDial(Local(ConfigDefine.RepTcpURI)));
                req.SetRecvOutTime(8000);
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
        /// Dials, retrying while the backend is still starting.
        /// </summary>
        private static void Dial(Func<int> dial)
        {
            var end = DateTime.Now.AddSeconds(10);
            int result;
            while ((result = dial()) != 0 && DateTime.Now < end)
                Thread.Sleep(100);
            NngFunction.Check(result);
        }

        /// <summary>
        /// Waits for the first message on a topic of a publisher (ConfigDefine.ModulePubTcpURI or SystemPubTcpURI) that
        /// satisfies the condition.
        /// </summary>
        public static T WaitTopic<T>(string pubUri, Topic topic, Func<T, bool> condition, int timeoutMs = 8000) where T : class, new()
        {
            Start();
            var sub = new Sub();
            sub.Subscribe(topic.ToString());
            Dial(() => sub.SubDial(Local(pubUri)));
            // The subscriber stays open: Debian's nng 1.5.2 can hang for good in nng_close while a message is part-way
            // through its TCP read, as the live data always is. Its thread ends at the first message after the wait.
            T found = null;
            var done = new ManualResetEventSlim();
            new Thread(() =>
            {
                while (!done.IsSet)
                {
                    NngPubSubCommMsg msg = null;
                    if (sub.SubRecv(ref msg) != 0) continue;
                    var model = msg.GetNngModel<T>();
                    if (!done.IsSet && condition(model))
                    {
                        found = model;
                        done.Set();
                    }
                }
            }) { IsBackground = true }.Start();
            done.Wait(timeoutMs);
            done.Set();
            return found;
        }
    }
}
