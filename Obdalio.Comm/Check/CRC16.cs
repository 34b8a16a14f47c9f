/*
 * Computes a 16-bit CRC over a byte range, bit by bit and most significant bit first, with no
 * lookup table.
 */
namespace Obdalio.Check.CRC
{
    public static class CRC16
    {
        /// <summary>
        /// CRC-16/CCITT-FALSE: polynomial 0x1021, initial 0xFFFF, no reflection, no final XOR.
        /// </summary>
        public static class CCITT_FALSE
        {
            public static ushort CheckSum(byte[] data)
            {
                return CheckSum(data, 0, data.Length);
            }

            public static ushort CheckSum(byte[] data, int offset, int length)
            {
                // Every checksum starts from 0xFFFF, so an empty range returns 0xFFFF.
                ushort crc = 0xFFFF;
                for (int i = offset; i < offset + length; i++)
                {
                    // Each data byte is XORed into the high byte of the register before its eight
                    // shifts.
                    crc ^= (ushort)(data[i] << 8);
                    for (int bit = 0; bit < 8; bit++)
                        crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
                return crc;
            }
        }
    }
}
