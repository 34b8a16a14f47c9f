/*
 * A dispatcher for CPPI commands that adds nothing to the base dispatcher.
 */
using Obdalio.Comm.Client;

namespace Obdalio.Protocols.Cppi
{
    public class iCppiDispatcher : Obdalio.Comm.Dispatcher.Dispatcher
    {
        public iCppiDispatcher(ICommClient client)
            : base(client)
        {
        }
    }
}
