/*
 * Tests for the SCPI engine on a small command table: how headers are matched and split, the error
 * queue and its texts, the hook that can take messages before the table, and the request queue
 * that answers each request's client.
 */
using System.ComponentModel;
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace Remote.Tests
{
    public class ScpiTests
    {
        /// <summary>
        /// The Description attribute gives the error text that RegisterErrors picks up for code
        /// 222.
        /// </summary>
        enum TestError
        {
            [Description("Range too high")]
            RangeHigh = 222,
        }

        static SCPI CreateEngine(List<string> seen)
        {
            var scpi = new SCPI();
            // The bracketed [:LEVel] node may be left out, and the upper-case letters of each node
            // form its short form. The set command stores the parameters joined by "|", the query
            // returns the last stored text, and FAIL throws.
            scpi.Commands.AddCommand(
                new SCPICommand("SOURce:PRESsure[:LEVel]", r => { seen.Add(string.Join("|", r.Parameters)); return CommandResponse.NoResponse; }),
                new SCPICommand("SOURce:PRESsure[:LEVel]?", r => new CommandResponse(seen.LastOrDefault())),
                new SCPICommand("FAIL", r => throw new InvalidOperationException()));
            return scpi;
        }

        [Fact]
        public void CompoundMessage_MatchesShortLongAndOptionalForms_AndJoinsAnswers()
        {
            var seen = new List<string>();
            var scpi = CreateEngine(seen);

            // Semicolons split the message into three commands, except inside the quoted string.
            // The comma separates two parameters. The leading ":" in the last part starts again
            // from the root. Lower-case short forms also match.
            string answer = scpi.Execute("sour:pres 1.5, \"a;b,c\";SOURCE:PRESSURE:LEVEL?;:sour:pres?", null);

            // Both query answers are joined with ";", and the quoted parameter keeps its quotes.
            Assert.Equal("1.5|\"a;b,c\";1.5|\"a;b,c\"", answer);
            // Nothing went wrong, so the error queue is empty.
            Assert.Equal("0,\"No error\"", scpi.ErrorMgr.GetNextError());
        }

        [Fact]
        public void UnknownHeaderAndFailingHandler_GoToErrorQueue_OldestFirst()
        {
            var scpi = CreateEngine(new List<string>());

            // An extra node makes the header unknown (-113), and a throwing handler gives -200.
            // Neither returns an answer.
            Assert.Null(scpi.Execute("SOUR:PRES:LEV:EXTRA?", null));
            Assert.Null(scpi.Execute("FAIL", null));

            // The short and long forms both take errors from the queue, oldest first. "0,\"No
            // error\"" comes back once the queue is empty.
            Assert.Equal("-113,\"Undefined header\"", scpi.Execute("SYST:ERR?", null));
            Assert.Equal("-200,\"Execution error\"", scpi.Execute("system:error:next?", null));
            Assert.Equal("0,\"No error\"", scpi.Execute("SYST:ERR?", null));
        }

        [Fact]
        public void RegisteredErrors_TakeTheirDescription()
        {
            var scpi = new SCPI();
            scpi.ErrorMgr.RegisterErrors<TestError>();

            scpi.ErrorMgr.AddError((int)TestError.RangeHigh);

            Assert.Equal("222,\"Range too high\"", scpi.ErrorMgr.GetNextError());
        }

        [Fact]
        public void ProcessHook_HandledMessagesSkipTheTable()
        {
            var scpi = CreateEngine(new List<string>());
            var client = new FakeClient();
            // The hook sees each message first. Setting handled true skips the command table, so
            // no unknown-header error is queued, as the last line checks. Substring(10) cuts off
            // the ten-character "BackTrack:".
            scpi.SetProcessCommandHandle((string message, IRequest request, out bool handled) =>
            {
                handled = message.StartsWith("BackTrack:");
                if (handled)
                    request.Client.Send(message.Substring(10));
                return handled;
            });

            Assert.Null(scpi.Execute("BackTrack:abc", new FakeRequest("BackTrack:abc", client)));
            Assert.Equal("abc", client.Sent.Take());
            Assert.Equal("0,\"No error\"", scpi.Execute("SYST:ERR?", null));
        }

        [Fact]
        public void QueuedRequests_AreAnsweredToTheirClient()
        {
            var scpi = CreateEngine(new List<string>());
            var client = new FakeClient();
            // Initialize starts the request queue. Answers go out through each request's client,
            // so the test takes them with a timeout.
            scpi.Initialize();

            // "NOPE" gives no answer and only queues -113, so the first answer the client gets is
            // SYST:ERR? reporting it.
            scpi.WriteToRequestQueue(new IRequest[] { new FakeRequest("NOPE", client), new FakeRequest("SYST:ERR?", client) });

            Assert.True(client.Sent.TryTake(out string answer, 5000));
            Assert.Equal("-113,\"Undefined header\"", answer);
            // Stops the queue that Initialize started.
            scpi.Unitialize();
        }
    }
}
