using Obdalio.Check.CRC;
using Obdalio.Comm.Dispatcher;
using Obdalio.DotNetEx;

namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>
    /// A loader reply frame (see CSTLoaderV2Command); its payload is slave address, master
    /// address, command code, status (0 = OK), block. Bytes that are no whole frame with a good
    /// check, or no bytes at all (no reply), give an invalid response.
    /// </summary>
    public class CSTLoaderV2Response : IResponse
    {
        public bool IsValid { get; private set; }

        public byte SlaveAddress { get; private set; }

        public byte MasterAddress { get; private set; }

        public byte Command { get; private set; }

        public byte Status { get; private set; } = 0xFF;

        public byte[] Block { get; private set; } = new byte[0];

        public CSTLoaderV2Response(List<byte> frame)
        {
            byte[] bytes = frame?.ToArray() ?? new byte[0];
            if (bytes.Length < 7 || bytes[0] != CSTLoaderV2Command.Head)
                return;
            int length = bytes[1] | (bytes[2] << 8);
            if (length < 4 || bytes.Length != length + 5)
                return;
            if (XBitConverter.ToUInt16(bytes, length + 3, false) != CRC16.CCITT_FALSE.CheckSum(bytes, 0, length + 3))
                return;
            SlaveAddress = bytes[3];
            MasterAddress = bytes[4];
            Command = bytes[5];
            Status = bytes[6];
            Block = new byte[length - 4];
            Array.Copy(bytes, 7, Block, 0, Block.Length);
            IsValid = true;
        }

        public bool IsOK()
        {
            return IsValid && Status == 0x00;
        }
    }
}
