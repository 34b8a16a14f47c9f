using System.Runtime.CompilerServices;
using Backend.Tests;
using Obdalio.OS;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.Protocols;

namespace Modules.Tests
{
    /// <summary>
    /// The backend host ended as the launcher ends it. The backend of this process runs only for this
    /// test, on its own ports (17970-17972), since Backend.Tests runs beside.
    /// </summary>
    [Collection("backend")]
    public class HostExitTests
    {
        [Fact]
        public void Backend_EndsWhenTheLauncherNotifiesBll_AndFreesItsPort()
        {
            Assert.True(BackendHost.Request<string, NngBright>(MethodName.GetBright, string.Empty).IsOK);

            // The watcher runs on the thread pool, which the other tests keep busy.
            for (int i = 0; i < 100 && !ApplicationExitWatcher.IsAppRunning("bll"); i++)
                Thread.Sleep(100);
            Assert.True(ApplicationExitWatcher.IsAppRunning("bll"));
            // As StartupManager.Restart and Exit notify each start item.
            Assert.True(ApplicationExitWatcher.NotifyAppExit("bll"));

            Assert.True(BackendHost.Running.Wait(5000));
            var rep = new Rep();
            try
            {
                Assert.Equal(0, rep.RepListen(ConfigDefine.RepTcpURI));
            }
            finally
            {
                rep.Close();
            }
        }
    }

    internal static class HostPorts
    {
        [ModuleInitializer]
        internal static void Move()
        {
            ConfigDefine.ModulePubTcpURI = "tcp://127.0.0.1:17970";
            ConfigDefine.RepTcpURI = "tcp://127.0.0.1:17971";
            ConfigDefine.SystemPubTcpURI = "tcp://127.0.0.1:17972";
        }
    }
}
