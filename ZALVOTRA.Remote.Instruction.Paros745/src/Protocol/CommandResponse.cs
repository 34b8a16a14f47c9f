namespace Paros745.Protocol
{
    public class CommandResponse
    {
        /// <summary>
        /// Commands such as EW or the hold commands send nothing back.
        /// </summary>
        public static readonly CommandResponse NoResponse = new CommandResponse(null);

        public CommandResponse(string outputString)
        {
            OutputString = outputString;
        }

        public string OutputString { get; }
    }
}
