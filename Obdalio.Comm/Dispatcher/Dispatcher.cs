/*
 * Sends one command at a time over an ICommClient and polls for its reply. Pack and Unpack are the
 * hooks subclasses override to wrap commands in another frame; by default they use the command's
 * own Telegram and Parse. The lock serialises whole exchanges, so two callers on different threads
 * never interleave requests and replies on the link.
 */
using System.Diagnostics;
using Obdalio.Comm.Client;

namespace Obdalio.Comm.Dispatcher
{
    /// <summary>
    /// One request at a time: clears stale input, sends the packed command, then collects bytes
    /// until Unpack yields a response or the policy's timeout passes.
    /// </summary>
    public class Dispatcher : IDispatcher
    {
        /// <summary>
        /// Held for the whole send-and-wait, not just the send.
        /// </summary>
        private readonly object _Lock = new object();

        public ICommClient Client { get; private set; }

        public IPolicy DefaultPolicy { get; set; }

        public Dispatcher(ICommClient client)
        {
            Client = client;
        }

        public virtual IResponse Execute(ICommand command)
        {
            return Execute(command, null);
        }

        public virtual IResponse Execute(ICommand command, IPolicy policy)
        {
            policy = policy ?? DefaultPolicy;
            if (policy == null)
                throw new ArgumentNullException(nameof(policy), "no policy given and no DefaultPolicy set");
            lock (_Lock)
            {
                // Opens the link on first use; null if it cannot be opened.
                if (!Client.IsOpen && !Client.Connect())
                    return null;
                // Drops bytes left over from earlier exchanges, such as a late reply after a
                // timeout, so they are not parsed as this reply.
                Client.DiscardInputBuffer();
                if (!Client.Send(Pack(command)))
                    return null;
                var received = new List<byte>();
                var watch = Stopwatch.StartNew();
                // The timeout counts from after the send, not from entry to Execute.
                while (watch.ElapsedMilliseconds < policy.TimeoutMilliSeconds)
                {
                    int available = Client.Available;
                    if (available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    byte[] bytes = new byte[available];
                    int count = Client.Receive(bytes, 0, available);
                    for (int i = 0; i < count; i++)
                        received.Add(bytes[i]);
                    // Unpack sees every byte received so far each time, so a parser returns null
                    // on partial data and is asked again after the next chunk.
                    IResponse response = Unpack(command, received, policy);
                    if (response != null)
                        return response;
                }
                // On timeout the bytes collected so far are dropped; the next Execute discards
                // anything still arriving.
                return null;
            }
        }

        protected virtual byte[] Pack(ICommand command)
        {
            return command.Telegram;
        }

        protected virtual IResponse Unpack(ICommand command, List<byte> received, IPolicy policy)
        {
            return command.Parse(received, policy);
        }
    }
}
