using System.Runtime.CompilerServices;
using ZALVOTRA.Common;

// One backend and one config folder serve all tests; a factory reset must not run beside another test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UI.Tests
{
    /// <summary>
    /// The backend of Backend.Tests' BackendHost (linked), on this project's ports (17960-17962), since
    /// both test projects run at once; the UI's client dials them. CH3 is the port HTPort, where a test
    /// may plug the humidity/temperature probe stand-in (ProbeOnPty).
    /// </summary>
    internal static class UiPorts
    {
        public static readonly string HTPort = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zalvotra-ui-ht-" + System.Environment.ProcessId);

        [ModuleInitializer]
        internal static void Move()
        {
            ConfigDefine.ModulePubTcpURI = ConfigDefine.ModuleSubTcpURI = "tcp://127.0.0.1:17960";
            ConfigDefine.RepTcpURI = ConfigDefine.ReqTcpURI = "tcp://127.0.0.1:17961";
            ConfigDefine.SystemPubTcpURI = ConfigDefine.SystemSubTcpURI = "tcp://127.0.0.1:17962";
            System.Environment.SetEnvironmentVariable("ZALVOTRA_CHANNELS", "CH1=sim;CH2=sim;CH3=" + HTPort);
        }
    }
}
