/*
 * Holds a fixed response timeout in milliseconds, set once at construction, for
 * Dispatcher.Execute.
 */
namespace Obdalio.Comm.Dispatcher
{
    public class Policy : IPolicy
    {
        public int TimeoutMilliSeconds { get; private set; }

        public Policy(int timeoutMilliSeconds)
        {
            TimeoutMilliSeconds = timeoutMilliSeconds;
        }
    }
}
