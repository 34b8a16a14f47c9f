using System;

namespace PrinoTo.Core
{
    public static class GuidPrinoTo
    {
        /// <summary>
        /// A new unique id as 16 hexadecimal digits (64 bits of a new Guid).
        /// </summary>
        public static string GuidTo16String()
        {
            return BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0).ToString("x16");
        }
    }
}
