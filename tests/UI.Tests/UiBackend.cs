using System;
using System.IO;
using System.Threading.Tasks;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.NngManeger;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

// One backend and one config folder serve all tests; a factory reset must not run beside another test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UI.Tests
{
    /// <summary>
    /// The backend in this process, as the UI meets it: config under a temporary folder, its
    /// endpoints moved to this project's ports (17960-17962) on 127.0.0.1.
    /// </summary>
    public static class UiBackend
    {
        private const string ReqUri = "tcp://127.0.0.1:17961";
        private static readonly object LockObj = new object();
        private static bool started;

        public static void Start()
        {
            lock (LockObj)
            {
                if (started) return;
                var root = Path.Combine(Path.GetTempPath(), "zalvotra-ui-tests-" + Environment.ProcessId);
                ConfigDefine.ConfigPath = root;
                ConfigDefine.ConfigPath_Current = Path.Combine(root, ConfigDefine.ConfigCurrentPath);
                ConfigDefine.ConfigPath_Backup = Path.Combine(root, ConfigDefine.ConfigBackupPath);
                ConfigDefine.ConfigPath_Last = Path.Combine(root, ConfigDefine.ConfigLastPath);
                ConfigDefine.ConfigPath_Current_Mfr = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_Mfr);
                ConfigDefine.ConfigPath_Current_User_Default = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Default);
                ConfigDefine.ConfigPath_Current_User_Custom = Path.Combine(ConfigDefine.ConfigPath_Current, ConfigDefine.Config_Directory_User_Custom);
                ConfigDefine.RepTcpURI = "tcp://127.0.0.1:17961";
                ConfigDefine.ModulePubTcpURI = "tcp://127.0.0.1:17960";
                ConfigDefine.SystemPubTcpURI = "tcp://127.0.0.1:17962";

                // tzutil (time zone) is a stand-in program under stubs/tzutil.
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "tzutil"))) dir = dir.Parent;
                if (dir != null)
                {
                    Environment.SetEnvironmentVariable("PATH", Path.Combine(dir.FullName, "stubs", "tzutil") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                }
                NngMgr.InitCommands();
                NngService.Entity.Start();
                NngMgr.InitHWNngMsg();
                NngMgr.PubSendLiveData();
                Task.Run(() => NngService.Entity.Run());
                started = true;
            }
        }

        /// <summary>
        /// Sends one request the way 023's NngClient does (name, model, serialize type) and returns the reply.
        /// </summary>
        public static NngCommMsg Request<T>(MethodName name, T model, SerializeType type = SerializeType.Json)
        {
            Start();
            var req = new Req();
            try
            {
                NngFunction.Check(req.ReqDial(ReqUri));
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
    }
}
