/*
 * Implements an instruction set backed by its own SCPI parser rather than RemoteApplication's
 * shared one. Initialize builds that parser once and wires up logging, the common commands and a
 * pre-handler. CreateProtocol returns an ASCII protocol that queues incoming requests on this
 * parser, and Uninitialize releases it so the next Initialize starts fresh. The pre-handler
 * answers numeric-address forwarding commands through the Nng layer and echoes BackTrack messages.
 */
using ZALVOTRA.Remote.Commands;
using ZALVOTRA.Remote.Instruction;
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace ZALVOTRA.Remote
{
    public class LocalSCPIInstruction : IInstruction
    {
        private SCPI _SCPIEntity;
        public SCPI SCPIEntity
        {
            get => _SCPIEntity;
            private set => _SCPIEntity = value;
        }

        public LocalSCPIInstruction()
        {
        }

        public void SetParameters(string address) { }
        internal SCPI.LogFunctionHandler InfoLogFunctionHandler { get; set; }
        public void Initialize(string name)
        {
            // The parser is created only when none exists, so repeated Initialize calls keep the
            // same instance; the name argument is not used.
            if (SCPIEntity == null)
            {
                SCPIEntity = new SCPI();
                SCPIEntity.SetLogFunction(new SCPI.LogFunctionHandler(InfoSCPICommonCommandLog), new SCPI.LogFunctionHandler(ErrorSCPICommonCommandLog));
                SCPICommonCommand.Initialize(SCPIEntity);
                SCPIEntity?.SetProcessCommandHandle(ProcessCommandHandle);
                SCPIEntity?.Initialize();
            }
        }
        void InfoSCPICommonCommandLog(Type type, string message)
        {
            // Empty messages are dropped, and the Type argument is not used.
            if (!string.IsNullOrEmpty(message))
                Obdalio.Log.LogHelper.Info(message);
        }
        void ErrorSCPICommonCommandLog(Type type, string message)
        {
            if (!string.IsNullOrEmpty(message))
                Obdalio.Log.LogHelper.Error(message);
        }
        public void Uninitialize()
        {
            Obdalio.Log.LogHelper.Debug("Executed Uninitialize......");
            // After this, protocols already made by CreateProtocol discard their requests, because
            // SCPIEntity is null.
            SCPIEntity?.Unitialize();
            SCPIEntity = null;
        }

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol(
                (reqeusts) =>
                {
                    SCPIEntity?.WriteToRequestQueue(reqeusts);
                });
        }
        /// <summary>
        /// Matches one to three digits followed by a colon at the start, e.g. "130:MEAS?"; "1234:X"
        /// does not match, because a colon must follow the third digit.
        /// </summary>
        static System.Text.RegularExpressions.Regex _ForwardModuleCommandRegex = new System.Text.RegularExpressions.Regex(@"^\d{1,3}:", System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Returns true with handled set when the message is consumed here, and false with handled
        /// false otherwise; replies go directly to the requesting client.
        /// </summary>
        static bool ProcessCommandHandle(string message, IRequest request, out bool handled)
        {
            handled = false;
            if (_ForwardModuleCommandRegex.IsMatch(message))
            {
                handled = true;
                // The first colon splits the address from the command, so "255:R:OVER" gives
                // address 255 and command "R:OVER".
                int index = message.IndexOf(':');

                // The regex allows up to three digits, so a prefix such as "300:" passes the match
                // but exceeds a byte; such a message gets an empty response.
                if (!byte.TryParse(message.Substring(0, index), out byte address))
                {
                    request?.Client?.Send(new CommandResponse(string.Empty).OutputString);
                    return true;
                }
                string cmd = message.Substring(index + 1);
                CommandResponse result;
                // Address 255 with R:OVER is answered locally as "firmware,productId"; if the
                // product info cannot be read, the reply is empty.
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
                request?.Client?.Send(result.OutputString);
                return true;
            }
            else if (message.StartsWith("BackTrack:"))
            {
                handled = true;
                // "BackTrack:abc" sends "abc" back as a raw string, not wrapped in a
                // CommandResponse.
                int index = message.IndexOf(":");

                string cmd = message.Substring(index + 1);

                request?.Client?.Send(cmd);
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
                // Addresses map to slots by subtracting 128, so 130 becomes slot 2 and 255 becomes
                // slot 127.
                int slot = address - 128;
                if (Nng.NngCommonCommand.Forward(cmd, slot, out data, out reply))
                {
                    if (!string.IsNullOrEmpty(reply))
                        return new CommandResponse(reply);
                }
            }
            catch { }
            // An exception, a failed forward or an empty reply all yield an empty response.
            return new CommandResponse(string.Empty);
        }
    }
}
