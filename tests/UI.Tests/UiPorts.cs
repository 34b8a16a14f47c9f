using System.Runtime.CompilerServices;
using ZALVOTRA.Common;

// One backend and one config folder serve all tests; a factory reset must not run beside another test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UI.Tests
{
    /// <summary>
    /// The backend of Backend.Tests' BackendHost (linked), on this project's ports (17960-17962), since
    /// both test projects run at once.
    /// </summary>
    internal static class UiPorts
    {
        [ModuleInitializer]
        internal static void Move()
        {
            ConfigDefine.ModulePubTcpURI = "tcp://127.0.0.1:17960";
            ConfigDefine.RepTcpURI = "tcp://127.0.0.1:17961";
            ConfigDefine.SystemPubTcpURI = "tcp://127.0.0.1:17962";
        }
    }
}
