using Obdalio.Comm.Client;

namespace Obdalio.Protocols.Universal
{
    /// <summary>
    /// Sends each command's telegram as is; the command itself recognises its reply, so ASCII
    /// commands can go through it too.
    /// </summary>
    public class iUniversalDispatcher : Obdalio.Comm.Dispatcher.Dispatcher
    {
        public iUniversalDispatcher(ICommClient client)
            : base(client)
        {
        }
    }
}
