/*
 * Holds the dispatcher through the base class, plus the one-byte module address that
 * HTModuleCommands puts into every command frame.
 */
using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;
using Obdalio.Protocols.Universal;

namespace Obdalio.Business.THModule
{
    public class HTMCommParams : BaseModuleCommParams
    {
        /// <summary>
        /// Placeholder with a dispatcher over XEmptyClient and address 0; IsNullOrEmpty treats it
        /// and null as empty.
        /// </summary>
        public static readonly HTMCommParams Empty = new HTMCommParams(new iUniversalDispatcher(new XEmptyClient()), 0);

        public byte Address { get; private set; }

        public HTMCommParams(IDispatcher dispatcher, byte address)
            : base(dispatcher)
        {
            this.Address = address;
        }

        public static bool IsNullOrEmpty(HTMCommParams commParams)
        {
            if (commParams == null || commParams == HTMCommParams.Empty)
                return true;
            return false;
        }
    }
}
