/*
 * Splits each client's ASCII byte stream into trimmed, non-empty request lines and passes each
 * batch to the callback given at construction, while Pack turns a reply into bytes. Text that has
 * not yet reached a line end is kept per client in _Buffers under a lock, so Receive can be called
 * from several read threads at once. Remove drops a client's leftover text.
 */
using System.Text;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Line protocol: CR, LF or CR LF ends a message; a line broken over several reads is kept per
    /// client until its end arrives, and several lines in one read give several requests. Replies
    /// are sent as ASCII ended by CR LF.
    /// </summary>
    public class AsciiProtocol : IProtocol
    {
        public const string NewLine = "\r\n";
        readonly Action<IEnumerable<IRequest>> _RequestsReceived;
        /// <summary>
        /// Holds each client's unfinished text, keyed by the client object itself; the entry is
        /// made on first data and removed only by Remove.
        /// </summary>
        readonly Dictionary<IClient, StringBuilder> _Buffers = new Dictionary<IClient, StringBuilder>();

        public AsciiProtocol(Action<IEnumerable<IRequest>> requestsReceived)
        {
            _RequestsReceived = requestsReceived;
        }

        public void Receive(IClient client, byte[] data, int offset, int count)
        {
            List<IRequest> requests = new List<IRequest>();
            lock (_Buffers)
            {
                if (!_Buffers.TryGetValue(client, out StringBuilder buffer))
                {
                    buffer = new StringBuilder();
                    _Buffers[client] = buffer;
                }
                // Appended before scanning, so a line split across two reads is joined here.
                buffer.Append(Encoding.ASCII.GetString(data, offset, count));
                string text = buffer.ToString();
                int start = 0;
                // Example: the buffer holds "A\r\nB". At i=1 the line "A" is taken and start
                // becomes 2; at i=2 the empty segment between CR and LF is skipped and start
                // becomes 3; "B" stays for the next read.
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\r' || text[i] == '\n')
                    {
                        string line = text.Substring(start, i - start).Trim();
                        if (line.Length > 0)
                            requests.Add(new AsciiRequest(line, client));
                        start = i + 1;
                    }
                }
                // Drops only the consumed prefix; the text after the last line end waits for more
                // data.
                buffer.Remove(0, start);
            }
            // Called after the lock is released, so a slow callback does not hold up other
            // clients' reads.
            if (requests.Count > 0)
                _RequestsReceived?.Invoke(requests);
        }

        public byte[] Pack(string message)
        {
            return Encoding.ASCII.GetBytes(message + NewLine);
        }

        public void Remove(IClient client)
        {
            lock (_Buffers)
            {
                // Any partial line this client left is discarded.
                _Buffers.Remove(client);
            }
        }

        class AsciiRequest : IRequest
        {
            public AsciiRequest(string message, IClient client)
            {
                Message = message;
                Client = client;
            }
            public string Message { get; }
            public IClient Client { get; }
            public void Send(string message)
            {
                Client?.Send(message);
            }
        }
    }
}
