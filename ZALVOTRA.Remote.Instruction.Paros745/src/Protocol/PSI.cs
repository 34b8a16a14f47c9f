/*
 * Turns Paros 745 request lines into command calls and replies. WriteToRequestQueue only hands
 * requests to the queue. Its worker calls Process, which runs Execute and logs any exception
 * instead of passing it on. Execute handles each frame of a line separately, so a frame that is
 * too short, aimed at another address or unknown is skipped while the rest still run.
 */
using Obdalio.Comm.Server;
using Paros745.Protocol.Command;

namespace Paros745.Protocol
{
    /// <summary>
    /// Paros 745 command engine: a line holds one or more frames "*ttssCC[=param]" (e.g.
    /// "*0100EW*0100UN=2"); frames addressed to this device run in order on one worker, and each
    /// answer goes back as "*sstt" + value.
    /// </summary>
    public class PSI
    {
        readonly RequestQueue _Requests;

        public PSI()
        {
            _Requests = new RequestQueue("PSI", Process);
        }

        public PSICommandCollection Commands { get; } = new PSICommandCollection();

        /// <summary>
        /// The device address; empty answers every target address.
        /// </summary>
        public string Address { get; set; }

        public void Initialize()
        {
            _Requests.Start();
        }

        public void Uninitialize()
        {
            _Requests.Stop();
        }

        public void WriteToRequestQueue(IEnumerable<IRequest> requests)
        {
            _Requests.Add(requests);
        }

        void Process(IRequest request)
        {
            try
            {
                Execute(request);
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error("PSI: " + ex.Message);
            }
        }

        public void Execute(IRequest request)
        {
            // Empty pieces, such as the one before the first '*', are dropped, so
            // "*0100EW*0100UN=2" yields "0100EW" and "0100UN=2".
            foreach (string frame in request.Message.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string f = frame.Trim();
                // Six characters cover the two addresses and the two-letter name; anything shorter
                // is skipped without a log entry.
                if (f.Length < 6)
                    continue;
                string target = f.Substring(0, 2);
                string source = f.Substring(2, 2);
                if (!IsForMe(target))
                    continue;
                string name = f.Substring(4, 2);
                // Searching from index 6 only finds an '=' after the name; for "0100UN=2" eq is 6
                // and param is "2".
                int eq = f.IndexOf('=', 6);
                string param = eq < 0 ? string.Empty : f.Substring(eq + 1).Trim();
                PSICommand command = Commands.Find(name);
                if (command == null)
                {
                    Obdalio.Log.LogHelper.Error("PSI: unknown command " + f);
                    continue;
                }
                // A command registered without a parameter gets an empty Param even when the frame
                // carried one.
                var cr = new CommandRequest(request, target, source, command.HasParam ? param : string.Empty);
                CommandResponse response = command.Handler(cr);
                // The reply swaps the addresses, so "0100UN" is answered with "*0001" plus the
                // value. A null response or NoResponse sends nothing.
                if (response?.OutputString != null)
                    request.Send("*" + source + target + response.OutputString);
            }
        }

        bool IsForMe(string target)
        {
            if (string.IsNullOrWhiteSpace(Address))
                return true;
            // Numbers compare by value, so target "01" matches Address "1"; otherwise the text
            // compares case-insensitively with the trimmed Address.
            if (int.TryParse(target, out int t) && int.TryParse(Address, out int a))
                return t == a;
            return string.Equals(target, Address.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
