using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// ASCII dispatcher whose requests can also be awaited; requests still go out one at a time.
    /// </summary>
    public class AsyncAsciiDispatcher : Obdalio.Comm.Dispatcher.Dispatcher
    {
        public AsyncAsciiDispatcher(ICommClient client)
            : base(client)
        {
        }

        public Task<IResponse> ExecuteAsync(ICommand command, IPolicy policy)
        {
            return Task.Run(() => Execute(command, policy));
        }
    }
}
