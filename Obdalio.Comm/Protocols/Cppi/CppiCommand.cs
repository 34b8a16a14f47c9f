using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Cppi
{
    /// <summary>
    /// A CPPI request; its reply is the CPPI frame from the same address with the same code.
    /// </summary>
    public class CppiCommand : ICommand
    {
        public CppiFrame Frame { get; private set; }

        public byte[] Telegram { get; private set; }

        public CppiCommand(byte address, ushort code, byte[] data)
        {
            Frame = new CppiFrame(address, code, data);
            Telegram = Frame.ToBytes();
        }

        public IResponse Parse(List<byte> received, IPolicy policy)
        {
            var frame = CppiFrame.Parse(received);
            if (frame == null || frame.Address != Frame.Address || frame.Code != Frame.Code)
                return null;
            return frame;
        }
    }
}
