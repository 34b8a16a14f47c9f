using Obdalio.Comm.Server;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// One program message unit handed to a command handler: the header as sent, its parameters
    /// and the request (client) it came from.
    /// </summary>
    public class CommandRequest
    {
        public CommandRequest(SCPI scpi, IRequest request, string header, List<string> parameters)
        {
            SCPI = scpi;
            Request = request;
            Header = header;
            Parameters = parameters;
        }

        public SCPI SCPI { get; }
        public IRequest Request { get; }
        public string Header { get; }
        public List<string> Parameters { get; }
    }
}
