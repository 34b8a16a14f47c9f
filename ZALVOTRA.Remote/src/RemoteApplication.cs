/*
 * Central static hub that owns the shared SCPI parser and the active instruction set. Initialize
 * registers the common commands and a pre-handler on that parser, then starts the servers, so
 * requests arriving from the network reach a ready parser. SetInstruction loads an instruction by
 * name and DLL path, falls back to the local SCPI instruction, and pushes its protocol to every
 * server through ServerManager.
 */
using ZALVOTRA.Remote.Instruction;
using System.Text.RegularExpressions;
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;
using static ZALVOTRA.Remot.Nng.NngData;

namespace ZALVOTRA.Remote
{
    public static class RemoteApplication
    {
        private static readonly SCPI s_SCPI;
        public static SCPI SCPIEntity => s_SCPI;
        public static InstructionInfo CurrentInstruction { get; private set; }
        /// <summary>
        /// Runs once before first use, so the parser and its custom error codes exist before
        /// Initialize or any server request touches SCPIEntity.
        /// </summary>
        static RemoteApplication()
        {
            s_SCPI = new SCPI();
            s_SCPI.ErrorMgr.RegisterErrors<Commands.CustomError>();
        }
        public static void Initialize()
        {
            Commands.SCPICommonCommand.Initialize(SCPIEntity);
            SCPIEntity.SetProcessCommandHandle(ProcessCommandHandle);
            SCPIEntity.Initialize();
            // The servers start last because their initial protocols write straight into
            // SCPIEntity's request queue.
            Comm.ServerManager.Initialzie();
        }

        public static void UnInitialize()
        {
            Comm.ServerManager.UnInitialzie();
        }
        static System.Text.RegularExpressions.Regex _ForwardModuleCommandRegex = new Regex(@"^\d{1,3}:", RegexOptions.Compiled);
        /// <summary>
        /// Follows the same forwarding rules as LocalSCPIInstruction's handler, but without the
        /// BackTrack echo: "130:MEAS?" is forwarded to slot 2, "255:R:OVER" returns
        /// "firmware,productId", and unmatched messages return false with handled false.
        /// </summary>
        static bool ProcessCommandHandle(string message, IRequest request, out bool handled)
        {
            handled = false;
            if (_ForwardModuleCommandRegex.IsMatch(message))
            {
                handled = true;
                int index = message.IndexOf(':');

                // A prefix from 256 to 999 passes the regex but is not a valid address.
                byte address;
                if (!byte.TryParse(message.Substring(0, index), out address))
                {
                    request.Client.Send(new CommandResponse(string.Empty).OutputString);
                    return true;
                }
                string cmd = message.Substring(index + 1);
                CommandResponse result;
                if (address.Equals(255) && cmd.Equals("R:OVER", StringComparison.CurrentCulture))
                {
                    string retult = string.Empty;
                    if (Nng.NngCommonCommand.GetProductInfo(out ZALVOTRA.NngComm.BusinessModel.SysData.NngProductAbout product))
                    {
                        string firmware = product.ProductFirmwareVersion;
                        string productId = product.ProductID;
                        retult = firmware + "," + productId;
                    }
                    result = new CommandResponse(retult);
                }
                else
                {
                    result = ForwardModuleCommand(address, cmd);
                }
                
                request.Client.Send(result.OutputString);
                return true;
            }
            else
                return false;
        }
        static CommandResponse ForwardModuleCommand(byte address, string cmd)
        {
            try
            {
                string data = string.Empty;
                string reply = string.Empty;
                // Subtracting 128 turns address 130 into slot 2; exceptions and empty replies both
                // give an empty response.
                int slot = address - 128;
                if (Nng.NngCommonCommand.Forward(cmd, slot, out data, out reply))
                {
                    if (!string.IsNullOrEmpty(reply))
                        return new CommandResponse(reply);
                }
            }
            catch { }
            return new CommandResponse(string.Empty);
        }

        public static bool SetInstruction(string name, string dllPath, string address)
        {
            return SetInstruction(name, dllPath, address, true);
        }
        public static bool SetInstruction(string name, string dllPath, string address, bool isSave)
        {
            // When LoadInstruction yields null, the built-in LocalSCPIInstruction is used and
            // recorded as "SCPI" with an empty path.
            IInstruction instruction = InstructionInfo.LoadInstruction(name, dllPath);
            if (instruction == null)
            {
                instruction = new LocalSCPIInstruction();
                name = "SCPI";
                dllPath = "";
            }
            return SetInstruction(new InstructionInfo(name, dllPath, instruction), address, isSave);
        }
        private static bool SetInstruction(InstructionInfo insInfo, string address, bool isSave)
        {
            // The previous instruction is uninitialized only when it differs from the new one, and
            // this happens before the new one is initialized, so the old set is released before
            // the new one starts.
            if (CurrentInstruction != insInfo && CurrentInstruction != null)
                CurrentInstruction.Instruction.Uninitialize();

            CurrentInstruction = insInfo;
            CurrentInstruction.Instruction.Initialize(insInfo.Name);
            CurrentInstruction.Instruction.SetParameters(address);
            // Each instruction change replaces the protocol on every live server, so requests stop
            // reaching the shared parser when the new protocol targets another one, as
            // LocalSCPIInstruction's does.
            Comm.ServerManager.SetProtocol(
                CurrentInstruction.Instruction.CreateProtocol());

            if (isSave)
            {
            }
            // Always reports success; failures during loading or initialization are not caught
            // here.
            return true;
        }
    }
}
