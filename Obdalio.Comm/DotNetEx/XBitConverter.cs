/*
 * Converts integers to bytes and back in a chosen byte order by using BitConverter in the
 * machine's order and reversing the bytes when that order differs. Reads copy the needed bytes out
 * first, so the caller's array is never reordered.
 */
namespace Obdalio.DotNetEx
{
    /// <summary>
    /// BitConverter with an explicit byte order: isLittleEndian false means the most significant
    /// byte comes first, whatever the machine's order.
    /// </summary>
    public static class XBitConverter
    {
        public static byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(uint value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToUInt16(Slice(value, startIndex, 2, isLittleEndian), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToUInt32(Slice(value, startIndex, 4, isLittleEndian), 0);
        }

        private static byte[] Order(byte[] bytes, bool isLittleEndian)
        {
            // Example: GetBytes((ushort)0x1234, false) on a little-endian machine gets 34 12 from
            // BitConverter, which is reversed here to 12 34.
            if (BitConverter.IsLittleEndian != isLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        private static byte[] Slice(byte[] value, int startIndex, int length, bool isLittleEndian)
        {
            byte[] bytes = new byte[length];
            // Copying first keeps the reversal off the caller's array; fewer than length bytes
            // after startIndex throws.
            Array.Copy(value, startIndex, bytes, 0, length);
            return Order(bytes, isLittleEndian);
        }
    }
}
