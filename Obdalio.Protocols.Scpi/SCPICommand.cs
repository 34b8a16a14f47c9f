/*
 * Turns a SCPI pattern into a list of nodes, each with a long form, a short form and an optional
 * flag, and then tests client headers against them. IsMatch requires the header's trailing '?' to
 * agree with the pattern's, drops one leading ':', splits the rest at ':' and walks parts and
 * nodes together. Where a part does not fit, the walk backtracks by skipping optional nodes.
 */
namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// A command of the table. The pattern is written the SCPI way: upper-case letters are the
    /// short form, the whole word the long form, [..] marks an optional node and a trailing '?'
    /// a query, e.g. "SYSTem:ERRor[:NEXT]?" or "*IDN?".
    /// </summary>
    public class SCPICommand
    {
        readonly List<Node> _Nodes = new List<Node>();
        readonly bool _IsQuery;

        public SCPICommand(string pattern, SCPI.CommandHandler handler)
        {
            Handler = handler;
            string p = pattern.Trim();
            // The query flag is read before the '?' is trimmed, so a query pattern never matches a
            // header without '?', and a plain pattern never matches one with '?'.
            _IsQuery = p.EndsWith("?");
            p = p.TrimEnd('?');
            int i = 0;
            // For example, "SYSTem:ERRor[:NEXT]" gives SYSTEM/SYST, ERROR/ERR and an optional
            // NEXT/NEXT.
            while (i < p.Length)
            {
                bool optional = p[i] == '[';
                if (optional)
                    i++;
                if (i < p.Length && p[i] == ':')
                    i++;
                int end = i;
                while (end < p.Length && p[end] != ':' && p[end] != '[' && p[end] != ']')
                    end++;
                string word = p.Substring(i, end - i);
                // An empty word, as from "[]", adds no node.
                if (word.Length > 0)
                    _Nodes.Add(new Node(word, optional));
                i = end;
                if (i < p.Length && p[i] == ']')
                    i++;
            }
        }

        public SCPI.CommandHandler Handler { get; }

        /// <summary>
        /// header is what the client sent before the parameters, e.g. "syst:err?".
        /// </summary>
        public bool IsMatch(string header)
        {
            string h = header.Trim();
            bool isQuery = h.EndsWith("?");
            if (isQuery != _IsQuery)
                return false;
            h = h.TrimEnd('?');
            if (h.StartsWith(":"))
                h = h.Substring(1);
            string[] parts = h.Split(':');
            return Match(parts, 0, 0);
        }

        bool Match(string[] parts, int pi, int ni)
        {
            // Success needs both lists used up, so extra header parts fail.
            if (ni == _Nodes.Count)
                return pi == parts.Length;
            Node node = _Nodes[ni];
            if (pi < parts.Length && node.IsMatch(parts[pi]) && Match(parts, pi + 1, ni + 1))
                return true;
            // For example, "syst:err" matches ERR, then skips the optional NEXT and ends with
            // every part used.
            return node.Optional && Match(parts, pi, ni + 1);
        }

        class Node
        {
            readonly string _Long;
            readonly string _Short;

            public Node(string word, bool optional)
            {
                Optional = optional;
                _Long = word.ToUpperInvariant();
                // The short form keeps every non-lower-case character, so "*IDN" stays "*IDN". A
                // partial form such as "ERRo" matches neither form.
                _Short = new string(word.Where(c => !char.IsLower(c)).ToArray()).ToUpperInvariant();
            }

            public bool Optional { get; }

            public bool IsMatch(string text)
            {
                string t = text.ToUpperInvariant();
                return t == _Long || t == _Short;
            }
        }
    }
}
