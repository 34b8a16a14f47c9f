using System.Diagnostics;
using System.IO.Ports;
using Obdalio.Comm.Client;

namespace Modules.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair with the HT probe stand-in (stubs/HTProbe) on one end; the other
    /// end is PortName (a fresh temporary name unless given). Dispose stops both.
    /// </summary>
    public sealed class ProbeOnPty : IDisposable
    {
        private static int _Next;
        private readonly Process _Socat;
        private Process _Probe;
        private readonly string _ProbePort;
        public string PortName { get; }

        public ProbeOnPty(string portName = null)
        {
            var id = $"{Environment.ProcessId}-{Interlocked.Increment(ref _Next)}";
            _ProbePort = Path.Combine(Path.GetTempPath(), $"htprobe-{id}");
            PortName = portName ?? Path.Combine(Path.GetTempPath(), $"htport-{id}");
            _Socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={_ProbePort} pty,raw,echo=0,link={PortName}") { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists(_ProbePort) && File.Exists(PortName)); i++)
                Thread.Sleep(100);
            var dll = Path.Combine(AppContext.BaseDirectory, "HTProbe.dll");
            _Probe = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {_ProbePort}") { UseShellExecute = false, RedirectStandardOutput = true });
            _Probe.StandardOutput.ReadLine(); // "HT probe ... on ..." once the port is open
        }

        public XSerialClient Connect()
        {
            var client = new XSerialClient(PortName, 19200, Parity.None, 8, StopBits.One);
            client.Connect();
            return client;
        }

        public void StopProbe()
        {
            if (_Probe == null) return;
            _Probe.Kill();
            _Probe.WaitForExit();
            _Probe = null;
        }

        public void Dispose()
        {
            StopProbe();
            _Socat.Kill();
            _Socat.WaitForExit();
        }
    }
}
