namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// The command table of one engine; the first command whose pattern matches a header runs.
    /// </summary>
    public class SCPICommandCollection
    {
        readonly List<SCPICommand> _Commands = new List<SCPICommand>();

        public void AddCommand(params SCPICommand[] commands)
        {
            lock (_Commands)
                _Commands.AddRange(commands);
        }

        public SCPICommand Find(string header)
        {
            lock (_Commands)
                return _Commands.FirstOrDefault(c => c.IsMatch(header));
        }
    }
}
