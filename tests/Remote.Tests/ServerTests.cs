/*
 * Tests that put the ASCII line protocol and a started SCPI engine behind the TCP and UDP servers
 * on fixed loopback ports. Each test sends raw text and reads the answer from the socket. The
 * server is stopped and the engine uninitialized in finally, so ports and threads are freed even
 * when a test fails.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace Remote.Tests
{
    public class ServerTests
    {
        static SCPI StartEngine()
        {
            var scpi = new SCPI();
            scpi.Initialize();
            return scpi;
        }

        [Fact]
        public void TcpServer_AnswersEachLineToItsConnection()
        {
            var scpi = StartEngine();
            // The protocol hands each complete line to the engine's queue, and the engine answers
            // through the request's client, which is this connection.
            var server = new XTcpServer(new AsciiProtocol(r => scpi.WriteToRequestQueue(r)), 17210);
            server.Start();
            try
            {
                using var tcp = new TcpClient("127.0.0.1", 17210);
                var stream = tcp.GetStream();
                stream.ReadTimeout = 5000;
                // "SYST:ERR?" is split over two writes and must be joined. "NOPE" gives no answer,
                // so the first line read back is the -113 it queued.
                byte[] cmd = Encoding.ASCII.GetBytes("NOPE\r\nSYST:");
                stream.Write(cmd, 0, cmd.Length);
                cmd = Encoding.ASCII.GetBytes("ERR?\r\n");
                stream.Write(cmd, 0, cmd.Length);
                using var reader = new StreamReader(stream, Encoding.ASCII);
                Assert.Equal("-113,\"Undefined header\"", reader.ReadLine());
            }
            finally
            {
                server.Stop();
                scpi.Unitialize();
            }
        }

        [Fact]
        public void UdpServer_AnswersTheSender()
        {
            var scpi = StartEngine();
            var server = new XUdpServer(new AsciiProtocol(r => scpi.WriteToRequestQueue(r)), 17211);
            server.Start();
            try
            {
                // Port 0 lets the system pick the client's port, and the server has to answer to
                // that sender.
                using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                udp.Client.ReceiveTimeout = 5000;
                byte[] cmd = Encoding.ASCII.GetBytes("SYST:ERR?\n");
                udp.Send(cmd, cmd.Length, new IPEndPoint(IPAddress.Loopback, 17211));
                IPEndPoint from = null;
                // The answer ends with the CRLF that the protocol's Pack adds.
                Assert.Equal("0,\"No error\"\r\n", Encoding.ASCII.GetString(udp.Receive(ref from)));
            }
            finally
            {
                server.Stop();
                scpi.Unitialize();
            }
        }
    }
}
