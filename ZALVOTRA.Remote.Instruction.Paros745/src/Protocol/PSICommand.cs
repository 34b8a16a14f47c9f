/*
 * Describes one Paros 745 command as a name, a handler from request to response and a flag for
 * whether it reads a parameter. Commands are kept in a name-keyed table that the engine searches.
 */
namespace Paros745.Protocol.Command
{
    public class PSICommand
    {
        /// <summary>
        /// hasParam: the command takes a value after '=' (written only after EW).
        /// </summary>
        public PSICommand(string name, Func<CommandRequest, CommandResponse> handler, bool hasParam = false)
        {
            Name = name;
            Handler = handler;
            HasParam = hasParam;
        }

        public string Name { get; }
        public Func<CommandRequest, CommandResponse> Handler { get; }
        public bool HasParam { get; }
    }

    public class PSICommandCollection
    {
        /// <summary>
        /// Names match case-insensitively, so "un" finds "UN"; adding an existing name replaces the
        /// old entry.
        /// </summary>
        readonly Dictionary<string, PSICommand> _Commands = new Dictionary<string, PSICommand>(StringComparer.OrdinalIgnoreCase);

        public void AddCommand(IEnumerable<PSICommand> commands)
        {
            // Every member locks this same dictionary, so adds, finds and clears never interleave.
            lock (_Commands)
                foreach (var c in commands)
                    _Commands[c.Name] = c;
        }

        public PSICommand Find(string name)
        {
            lock (_Commands)
                return _Commands.TryGetValue(name, out var c) ? c : null;
        }

        public void Clear()
        {
            lock (_Commands)
                _Commands.Clear();
        }
    }
}
