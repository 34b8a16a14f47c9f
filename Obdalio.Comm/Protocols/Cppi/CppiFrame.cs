using Obdalio.Check.CRC;
using Obdalio.Comm.Dispatcher;
using Obdalio.DotNetEx;

namespace Obdalio.Protocols.Cppi
{
    /// <summary>
    /// CPPI frame: address, code (2 bytes), data length (2 bytes), data, CRC16/CCITT-FALSE of all
    /// the bytes before it (2 bytes); multi-byte fields big-endian. Requests and replies alike.
    /// </summary>
    public class CppiFrame : IResponse
    {
        public const int OverheadLength = 7;

        public byte Address { get; private set; }

        public ushort Code { get; private set; }

        public byte[] Data { get; private set; }

        public CppiFrame(byte address, ushort code, byte[] data)
        {
            Address = address;
            Code = code;
            Data = data ?? new byte[0];
        }

        public byte[] ToBytes()
        {
            var bytes = new List<byte> { Address };
            bytes.AddRange(XBitConverter.GetBytes(Code, false));
            bytes.AddRange(XBitConverter.GetBytes((ushort)Data.Length, false));
            bytes.AddRange(Data);
            bytes.AddRange(XBitConverter.GetBytes(CRC16.CCITT_FALSE.CheckSum(bytes.ToArray()), false));
            return bytes.ToArray();
        }

        /// <summary>
        /// The first whole frame with a good check in the received bytes, else null.
        /// </summary>
        public static CppiFrame Parse(List<byte> received)
        {
            byte[] bytes = received.ToArray();
            for (int start = 0; start + OverheadLength <= bytes.Length; start++)
            {
                int length = XBitConverter.ToUInt16(bytes, start + 3, false);
                int end = start + 5 + length;
                if (end + 2 > bytes.Length)
                    continue;
                if (XBitConverter.ToUInt16(bytes, end, false) != CRC16.CCITT_FALSE.CheckSum(bytes, start, end - start))
                    continue;
                byte[] data = new byte[length];
                Array.Copy(bytes, start + 5, data, 0, length);
                return new CppiFrame(bytes[start], XBitConverter.ToUInt16(bytes, start + 1, false), data);
            }
            return null;
        }
    }
}
