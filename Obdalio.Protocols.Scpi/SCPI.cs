using System.Text;
using Obdalio.Comm.Server;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// SCPI engine: requests are queued and run in arrival order by one worker thread. Each message
    /// first goes to the process hook; what the hook does not handle is split into units at ';',
    /// each unit's header is looked up in the command table, and the answers of the queries in the
    /// message go back to the sender in one line joined by ';'. Unknown headers and failing
    /// handlers go to the error queue (SYSTem:ERRor[:NEXT]?).
    /// </summary>
    public class SCPI
    {
        public delegate void LogFunctionHandler(Type type, string message);
        public delegate bool ProcessCommandHandler(string message, IRequest request, out bool handled);
        public delegate CommandResponse CommandHandler(CommandRequest request);

        readonly RequestQueue _Requests;
        LogFunctionHandler _InfoLog;
        LogFunctionHandler _ErrorLog;
        ProcessCommandHandler _ProcessCommand;

        public SCPI()
        {
            _Requests = new RequestQueue("SCPI", Process);
            Commands.AddCommand(new SCPICommand("SYSTem:ERRor[:NEXT]?", r => new CommandResponse(ErrorMgr.GetNextError())));
        }

        public SCPICommandCollection Commands { get; } = new SCPICommandCollection();
        public ErrorManager ErrorMgr { get; } = new ErrorManager();

        public void SetLogFunction(LogFunctionHandler info, LogFunctionHandler error)
        {
            _InfoLog = info;
            _ErrorLog = error;
        }

        public void SetProcessCommandHandle(ProcessCommandHandler handler)
        {
            _ProcessCommand = handler;
        }

        public void Initialize()
        {
            _Requests.Start();
        }

        public void Unitialize()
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
                string answer = Execute(request.Message, request);
                if (answer != null)
                {
                    request.Client?.Send(answer);
                    _InfoLog?.Invoke(GetType(), $"{request.Client?.Name} <- {answer}");
                }
            }
            catch (Exception ex)
            {
                _ErrorLog?.Invoke(GetType(), ex.ToString());
            }
        }

        /// <summary>
        /// Runs one message and returns the text to send back, or null when there is none.
        /// </summary>
        public string Execute(string message, IRequest request)
        {
            _InfoLog?.Invoke(GetType(), $"{request?.Client?.Name} -> {message}");
            if (_ProcessCommand != null)
            {
                _ProcessCommand(message, request, out bool handled);
                if (handled)
                    return null;
            }
            List<string> answers = new List<string>();
            foreach (string unit in Split(message, ';'))
            {
                string text = unit.Trim();
                if (text.Length == 0)
                    continue;
                int blank = text.IndexOfAny(new[] { ' ', '\t' });
                string header = blank < 0 ? text : text.Substring(0, blank);
                List<string> parameters = blank < 0 ? new List<string>()
                    : Split(text.Substring(blank + 1), ',').Select(o => o.Trim()).ToList();
                SCPICommand command = Commands.Find(header);
                if (command == null)
                {
                    ErrorMgr.AddError(ErrorManager.UndefinedHeader);
                    _ErrorLog?.Invoke(GetType(), $"Undefined header: {header}");
                    continue;
                }
                try
                {
                    CommandResponse response = command.Handler(new CommandRequest(this, parameters));
                    if (response?.OutputString != null)
                        answers.Add(response.OutputString);
                }
                catch (Exception ex)
                {
                    ErrorMgr.AddError(ErrorManager.ExecutionError);
                    _ErrorLog?.Invoke(GetType(), $"{header}: {ex.Message}");
                }
            }
            return answers.Count > 0 ? string.Join(";", answers) : null;
        }

        /// <summary>
        /// Splits at the separator outside quoted strings.
        /// </summary>
        static List<string> Split(string text, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == separator)
                {
                    parts.Add(part.ToString());
                    part.Clear();
                    continue;
                }
                part.Append(c);
            }
            parts.Add(part.ToString());
            return parts;
        }
    }
}
