/*
 * Carries the reply timeout, in milliseconds, that the dispatcher uses for each loader command.
 */
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.CSTLoaderV2
{
    public class CSTLoaderV2Policy : IPolicy
    {
        public int TimeoutMilliSeconds { get; private set; }

        public CSTLoaderV2Policy(int timeoutMilliSeconds)
        {
            TimeoutMilliSeconds = timeoutMilliSeconds;
        }
    }
}
