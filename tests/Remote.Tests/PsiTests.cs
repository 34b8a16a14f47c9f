/*
 * Tests that run the Paros 745 instruction set as the Remote does, against canned backend replies.
 * Each Ask builds a fresh instruction at address "01", feeds one line through its protocol to a
 * FakeClient, takes at most one answer and uninitializes. The tests put the replies they need into
 * the shared backend first, and check writes through its Received queue.
 */
using System.Text;
using Obdalio.Comm.Server;
using ZALVOTRA.Common;
using ZALVOTRA.Remote.Instruction.Paros745;

namespace Remote.Tests
{
    /// <summary>
    /// The Paros 745 set (ZALVOTRA.Remote.Instruction.Paros745) as the Remote runs it, against backend replies.
    /// </summary>
    [Collection("backend")]
    public class PsiTests
    {
        readonly LoopbackBackend _Backend = LoopbackBackend.Instance;

        /// <summary>
        /// Returns null when no answer arrives within wait milliseconds.
        /// </summary>
        static string Ask(string line, int wait = 5000)
        {
            var instruction = new Paros745Instruction();
            instruction.Initialize("Paros 745");
            // Sets the address to "01". Requests below begin "*01", and the answers begin "*0001".
            instruction.SetParameters("01");
            var client = new FakeClient();
            byte[] data = Encoding.ASCII.GetBytes(line + "\r\n");
            instruction.CreateProtocol().Receive(client, data, 0, data.Length);
            client.Sent.TryTake(out string answer, wait);
            instruction.Uninitialize();
            return answer;
        }

        [Fact]
        public void P3_AnswersThePressureOfChannel1()
        {
            // The P3 answer takes "12.5", the second entry of the channel reply.
            _Backend.Replies[NngRemoteCommand.GetOLChannelPV] = new List<string> { "1", "12.5", "1141", "3", "23.1", "1001" };

            Assert.Equal("*000112.5", Ask("*0100P3"));
        }

        [Fact]
        public void PF_AnswersTheHighestUpperRangeValue()
        {
            // channel, SN, version, id, count, then count groups of lower, upper, unit id, accuracy
            _Backend.Replies[NngRemoteCommand.GetOLChannel_ChannelInfo] = new List<string> { "1", "SN1", "V1", "7", "2", "0", "100", "1141", "0.02", "-14", "300", "1141", "0.05" };

            // There are two ranges, with upper values 100 and 300. PF answers the higher one, 300.
            Assert.Equal("*0001300", Ask("*0100PF"));

            // The backend writes its numbers with a decimal point, whatever the host's culture.
            _Backend.Replies[NngRemoteCommand.GetOLChannel_ChannelInfo] = new List<string> { "1", "SN1", "V1", "7", "1", "0", "700.5", "1141", "0.02" };
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // German culture writes a decimal comma, but "700.5" from the backend must still be
            // read as 700.5 and answered with a point.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("*0001700.5", Ask("*0100PF"));
            }
            finally
            {
                // Restores the culture so later tests on this thread parse as before.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UN_ReadsTheUnitIndex_AndWritesOnlyAfterEW()
        {
            // The read reply carries unit code 1138, and the empty write reply lets the write
            // succeed.
            _Backend.Replies[NngRemoteCommand.GetOLChannel_Unit] = new List<string> { "1", "1138" };
            _Backend.Replies[NngRemoteCommand.SetOLChannel_Unit] = new List<string>();

            // Code 1138 is answered as unit index 2.
            Assert.Equal("*00012", Ask("*0100UN"));
            // UN=4 is sent after EW on the same line. It is answered with 4 and reaches the
            // backend as a write of "1,1133".
            Assert.Equal("*00014", Ask("*0100EW*0100UN=4"));
            Assert.Contains(_Backend.Received, r => r.Command == NngRemoteCommand.SetOLChannel_Unit && string.Join(",", r.CommandParameter) == "1,1133");
        }

        [Fact]
        public void SN_AnswersOnlyItsOwnAddress()
        {
            _Backend.Replies[NngRemoteCommand.GetSN] = new List<string> { "745-0042" };

            Assert.Equal("*0001745-0042", Ask("*0100SN"));
            // A request for address 02 is ignored. The short 500 ms wait keeps the null check
            // quick.
            Assert.Null(Ask("*0200SN", 500));
        }
    }
}
