namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// One program message unit handed to a command handler: its engine and its parameters.
    /// </summary>
    public class CommandRequest
    {
        public CommandRequest(SCPI scpi, List<string> parameters)
        {
            SCPI = scpi;
            Parameters = parameters;
        }

        public SCPI SCPI { get; }
        public List<string> Parameters { get; }
    }
}
