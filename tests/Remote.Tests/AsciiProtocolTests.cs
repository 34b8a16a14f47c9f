/*
 * Tests that feed raw ASCII to AsciiProtocol and collect the requests its callback is handed.
 * Lines ended by CR, LF or CRLF each give one request tagged with the client that sent them, and
 * blank lines give none. Text without an ending is held per client until the rest arrives.
 */
using System.Text;
using Obdalio.Comm.Server;

namespace Remote.Tests
{
    public class AsciiProtocolTests
    {
        static void Feed(IProtocol protocol, IClient client, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            protocol.Receive(client, data, 0, data.Length);
        }

        [Fact]
        public void JoinedLines_GiveOneRequestEach()
        {
            var got = new List<IRequest>();
            var protocol = new AsciiProtocol(r => got.AddRange(r));
            var client = new FakeClient();

            // The blank "\r\n" after "SYST:ERR?\n" yields nothing, and a lone "\r" ends
            // "BackTrack:x".
            Feed(protocol, client, "*IDN?\r\nSYST:ERR?\n\r\nBackTrack:x\r");

            Assert.Equal(new[] { "*IDN?", "SYST:ERR?", "BackTrack:x" }, got.Select(o => o.Message));
            Assert.All(got, o => Assert.Same(client, o.Client));
        }

        [Fact]
        public void BrokenLines_AreKeptPerClientUntilTheirEnd()
        {
            var got = new List<IRequest>();
            var protocol = new AsciiProtocol(r => got.AddRange(r));
            var a = new FakeClient();
            var b = new FakeClient();

            Feed(protocol, a, "*ID");
            Feed(protocol, b, "129:R:");
            Assert.Empty(got);
            // The "*C" after "\r\n" is held back with no ending yet, so it never shows up in the
            // results.
            Feed(protocol, a, "N?\r\n*C");
            Feed(protocol, b, "OVER\n");

            Assert.Equal(new[] { "*IDN?", "129:R:OVER" }, got.Select(o => o.Message));
            Assert.Same(b, got[1].Client);
            // Pack appends CRLF to an answer.
            Assert.Equal("ok\r\n", Encoding.ASCII.GetString(protocol.Pack("ok")));
        }
    }
}
