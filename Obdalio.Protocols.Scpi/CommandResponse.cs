namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// A handler's answer; a null OutputString (NoResponse) sends nothing.
    /// </summary>
    public class CommandResponse
    {
        public static readonly CommandResponse NoResponse = new CommandResponse(null);

        public CommandResponse(string outputString)
        {
            OutputString = outputString;
        }

        public string OutputString { get; }
    }
}
