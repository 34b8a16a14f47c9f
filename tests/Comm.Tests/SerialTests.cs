/*
 * Runs the serial client and three dispatchers over a real pseudo-terminal pair made by socat: one
 * end acts as the host and the other as the device. Each test opens both ends at 115200 baud. A
 * background task plays the device: it reads the expected request with ReadFor and writes a canned
 * reply. Meanwhile the host calls Execute synchronously and waits for that reply. ClientScope
 * disconnects both clients when each test ends.
 */
using System.Diagnostics;
using System.IO.Ports;
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.Cppi;
using Obdalio.Protocols.CSTLoaderV2;
using Obdalio.Protocols.Universal;

namespace Comm.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair: Port is the host side, Device the far end.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        private readonly Process _Socat;
        private readonly string _Dir;
        public string Port { get; }
        public string Device { get; }

        public PtyPair()
        {
            // The links live in a fresh temporary folder, so Dispose can remove them together with
            // the folder.
            _Dir = Directory.CreateTempSubdirectory("comm-pty").FullName;
            Port = Path.Combine(_Dir, "host");
            Device = Path.Combine(_Dir, "device");
            _Socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={Device}") { UseShellExecute = false });
            var watch = Stopwatch.StartNew();
            // socat creates the links in the background. This loop waits up to 5 s in 20 ms steps
            // and does not fail on timeout; a missing link shows up later when Connect is
            // asserted.
            while (!(File.Exists(Port) && File.Exists(Device)) && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
        }

        public void Dispose()
        {
            _Socat.Kill();
            // Waits for socat to exit before the folder holding the links is deleted.
            _Socat.WaitForExit();
            Directory.Delete(_Dir, true);
        }
    }

    /// <summary>
    /// With IClassFixture, xUnit creates one PtyPair for all tests of this class and disposes it
    /// after the last one.
    /// </summary>
    public class SerialTests : IClassFixture<PtyPair>
    {
        private readonly PtyPair _Pty;

        public SerialTests(PtyPair pty)
        {
            _Pty = pty;
        }

        private XSerialClient Open(string name)
        {
            var client = new XSerialClient(name, 115200, Parity.None, 8, StopBits.Two);
            Assert.True(client.Connect());
            return client;
        }

        /// <summary>
        /// Polls one byte at a time and sleeps 1 ms whenever ReceiveByte is negative, meaning
        /// nothing is waiting. On timeout it returns fewer than count bytes, and the callers'
        /// comparisons then fail.
        /// </summary>
        private static byte[] ReadFor(XSerialClient client, int count, int timeoutMs = 2000)
        {
            var bytes = new List<byte>();
            var watch = Stopwatch.StartNew();
            while (bytes.Count < count && watch.ElapsedMilliseconds < timeoutMs)
            {
                int b = client.ReceiveByte();
                if (b >= 0) bytes.Add((byte)b); else Thread.Sleep(1);
            }
            return bytes.ToArray();
        }

        [Fact]
        public void SerialClientCarriesBytesBothWays()
        {
            using var host = new ClientScope(Open(_Pty.Port));
            using var device = new ClientScope(Open(_Pty.Device));
            Assert.True(host.Client.Send("255:W:ISP\r\n"));
            Assert.Equal("255:W:ISP\r\n", Encoding.ASCII.GetString(ReadFor(device.Client, 11)));
            // Offset 1 and count 2 send only the bytes 2 and 3.
            Assert.True(device.Client.Send(new byte[] { 1, 2, 3, 4 }, 1, 2));
            Assert.Equal(new byte[] { 2, 3 }, ReadFor(host.Client, 2));
            host.Client.Disconnect();
            // After Disconnect the client reports closed with no bytes available, and Send returns
            // false instead of throwing.
            Assert.False(host.Client.IsOpen);
            Assert.Equal(0, host.Client.Available);
            Assert.False(host.Client.Send("x"));
        }

        [Fact]
        public async Task DispatcherGetsReplyOrTimesOut()
        {
            using var host = new ClientScope(Open(_Pty.Port));
            using var device = new ClientScope(Open(_Pty.Device));
            var dispatcher = new iUniversalDispatcher(host.Client);
            var answer = Task.Run(() =>
            {
                // 11 bytes is exactly the request telegram: "{F99RDD}" plus CR LF LF.
                var request = ReadFor(device.Client, 11);
                // The device answers only a matching request; otherwise Execute gets no reply and
                // the final assertion fails.
                if (Encoding.ASCII.GetString(request) == "{F99RDD}\r\n\n")
                    device.Client.Send("{F00rdd 001;45.10;%rh}\r\n");
            });
            var cmd = new iUniversalCommand(Encoding.ASCII.GetBytes("{F99RDD}\r\n\n"), new[] { '\r' });
            var response = dispatcher.Execute(cmd, new iUniversalPolicy(2000, iUniversalTextStyle.CommandSpaceData)) as iUniversalResponse;
            await answer;
            Assert.Equal("{F00rdd 001;45.10;%rh}", response?.DataStr);

            var loader = new CSTLoaderV2Dispatcher(host.Client);
            // Nothing answers on the device side, yet Execute still returns a response, and that
            // response is not OK.
            var none = loader.Execute(new CSTLoaderV2Command(0xC0, 0x01, 0x00), new CSTLoaderV2Policy(100)) as CSTLoaderV2Response;
            Assert.False(none.IsOK());
            // Calling Execute without a policy throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => loader.Execute(new CSTLoaderV2Command(0xC0, 0x01, 0x00)));
        }

        [Fact]
        public async Task ProxiedAsciiTravelsInCppiFrames()
        {
            using var host = new ClientScope(Open(_Pty.Port));
            using var device = new ClientScope(Open(_Pty.Device));
            // The dispatcher wraps each ASCII telegram in a CppiFrame built with 0x01 and 0x0015,
            // the same values the expected frame uses.
            var dispatcher = new AsciiWithCppiProxyDispatcher(host.Client, 0x01, 0x0015);
            var expected = new CppiFrame(0x01, 0x0015, Encoding.ASCII.GetBytes("129:R:SPRC:01\r\n")).ToBytes();
            var answer = Task.Run(() =>
            {
                if (ReadFor(device.Client, expected.Length).SequenceEqual(expected))
                {
                    var broken = new CppiFrame(0x01, 0x0015, Encoding.ASCII.GetBytes("129:BAD\r\n")).ToBytes();
                    broken[broken.Length - 1] ^= 0xFF;
                    // The broken frame, with its last byte flipped, goes out ahead of the good one
                    // in a single write. The dispatcher must drop it and keep reading.
                    device.Client.Send(broken.Concat(new CppiFrame(0x01, 0x0015, Encoding.ASCII.GetBytes("129:F\r\n")).ToBytes()).ToArray());
                }
            });
            var response = dispatcher.Execute(new AsciiCommand(129, "R:SPRC:01", true), new AsciiPolicy(2000)) as AsciiResponse;
            await answer;
            Assert.True(response?.IsNormalResponse);
            // After unwrapping, the address prefix is stripped as with plain ASCII replies.
            Assert.Equal("F\r\n", response.Data);
        }

        private sealed class ClientScope : IDisposable
        {
            public XSerialClient Client { get; }
            public ClientScope(XSerialClient client) { Client = client; }
            public void Dispose() { Client.Disconnect(); }
        }
    }
}
