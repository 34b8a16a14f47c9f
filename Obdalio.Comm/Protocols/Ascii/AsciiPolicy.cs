/*
 * Holds a fixed response timeout in milliseconds for ASCII commands, set at construction; it does
 * the same as Policy as a separate type.
 */
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Ascii
{
    public class AsciiPolicy : IPolicy
    {
        public int TimeoutMilliSeconds { get; private set; }

        public AsciiPolicy(int timeoutMilliSeconds)
        {
            TimeoutMilliSeconds = timeoutMilliSeconds;
        }
    }
}
