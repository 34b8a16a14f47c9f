/*
 * Converts between the probe's register text and values. Floats become big-endian hex, 8
 * characters each, and come back the same way. Dates use one fixed format under the invariant
 * culture, so the text does not depend on the machine's locale. Each writer has a matching reader.
 */
using System.Globalization;
using System.Text;

namespace Obdalio.Business.THModule.Commands
{
    /// <summary>
    /// Register text of the probe: a float is 8 hex characters (IEEE 754 single, big-endian), a
    /// date 16 characters "yyyyMMddHHmmssff".
    /// </summary>
    public static class HumidityConvertUtil
    {
        /// <summary>
        /// The trailing "ff" holds hundredths of a second.
        /// </summary>
        private const string DateFormat = "yyyyMMddHHmmssff";

        public static string ConvertArraytoString(float[] values)
        {
            var sb = new StringBuilder();
            foreach (var value in values)
            {
                var bytes = BitConverter.GetBytes(value);
                // BitConverter gives host byte order, so on little-endian hosts the bytes are
                // reversed to big-endian. For example, 1.0f gives 3F 80 00 00, which is written as
                // "3F800000".
                if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                sb.Append(Convert.ToHexString(bytes));
            }
            return sb.ToString();
        }

        /// <summary>Each full 8 characters give one value; a shorter tail is ignored.</summary>
        public static List<float> ConvertToFloatList(string text)
        {
            var list = new List<float>();
            for (int i = 0; i + 8 <= text.Length; i += 8)
            {
                var bytes = Convert.FromHexString(text.Substring(i, 8));
                // The big-endian bytes are turned back to host order before ToSingle reads them.
                if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                list.Add(BitConverter.ToSingle(bytes, 0));
            }
            return list;
        }

        public static string ConvertToString(DateTime time)
        {
            return time.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertToDateTime(string text)
        {
            // ParseExact throws a FormatException when the text does not fit the format exactly.
            return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
