namespace Obdalio.Comm.Dispatcher
{
    public interface IPolicy
    {
        /// <summary>
        /// How long Execute waits for a complete response.
        /// </summary>
        int TimeoutMilliSeconds { get; }
    }
}
