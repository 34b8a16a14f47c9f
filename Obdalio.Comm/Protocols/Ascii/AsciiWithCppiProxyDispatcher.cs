using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;
using Obdalio.Protocols.Cppi;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// Proxied ASCII commands are carried as the data of a CPPI frame sent to the controller's
    /// address under the proxy code; the controller answers with the device's reply line in a CPPI
    /// frame. Commands that are not proxied go out as plain ASCII.
    /// </summary>
    public class AsciiWithCppiProxyDispatcher : Obdalio.Comm.Dispatcher.Dispatcher
    {
        public byte Address { get; private set; }

        public ushort ProxyCode { get; private set; }

        public AsciiWithCppiProxyDispatcher(ICommClient client, byte address, ushort proxyCode)
            : base(client)
        {
            Address = address;
            ProxyCode = proxyCode;
        }

        protected override byte[] Pack(ICommand command)
        {
            if (command is AsciiCommand ascii && ascii.IsProxied)
                return new CppiCommand(Address, ProxyCode, ascii.Telegram).Telegram;
            return base.Pack(command);
        }

        protected override IResponse Unpack(ICommand command, List<byte> received, IPolicy policy)
        {
            if (!(command is AsciiCommand ascii && ascii.IsProxied))
                return base.Unpack(command, received, policy);
            var frame = CppiFrame.Parse(received);
            if (frame == null || frame.Address != Address || frame.Code != ProxyCode)
                return null;
            return command.Parse(new List<byte>(frame.Data), policy);
        }
    }
}
