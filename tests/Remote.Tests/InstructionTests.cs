/*
 * Tests for the Remote's instruction loading and for the standard SCPI *IDN? query answered from
 * the loopback backend's product record.
 */
using Obdalio.Protocols.Scpi;
using ZALVOTRA.Remote.Commands;
using ZALVOTRA.Remote.Instruction;
using ZALVOTRA.Remote.Instruction.Paros745;

namespace Remote.Tests
{
    /// <summary>
    /// Shares the "backend" collection with PsiTests, so xUnit runs the tests that use the shared
    /// loopback backend one after another.
    /// </summary>
    [Collection("backend")]
    public class InstructionTests
    {
        [Fact]
        public void LoadInstruction_CreatesTheLibrarysInstruction_OrNullForTheFallback()
        {
            string dll = typeof(Paros745Instruction).Assembly.Location;

            // The named instruction is created from the given library. A library path that does
            // not exist gives null, and so does "SCPI" with an empty path.
            Assert.IsType<Paros745Instruction>(InstructionInfo.LoadInstruction("Paros 745", dll));
            Assert.Null(InstructionInfo.LoadInstruction("Paros 745", Path.Combine(Path.GetDirectoryName(dll), "missing.dll")));
            Assert.Null(InstructionInfo.LoadInstruction("SCPI", ""));
        }

        [Fact]
        public void Idn_AnswersTheBackendsProductInfo()
        {
            // Touching Instance starts the backend on first use and makes the Remote's NNG client
            // dial it, so *IDN? has something to ask.
            var backend = LoopbackBackend.Instance;
            var scpi = new SCPI();
            SCPICommonCommand.Initialize(scpi);

            // The answer is the backend's factory, model, serial number and firmware version
            // joined by commas.
            Assert.Equal("Maker,M1,SN9,1.2", scpi.Execute("*IDN?", null));
        }
    }
}
