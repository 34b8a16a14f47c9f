using System.Globalization;

namespace Obdalio.Core
{
    public static class XConvert
    {
        /// <summary>
        /// Formats a reading with the given number of decimals; a value with more integer digits than
        /// maxDigits leaves room for gets fewer decimals (never below 0). digits is the resolution the
        /// caller shows, it caps the decimals too when it is smaller.
        /// </summary>
        public static string ToString(double value, int digits, int decimals, int maxDigits)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);
            var intDigits = IntegerDigits(value);
            var dec = Math.Min(decimals, digits);
            if (maxDigits > 0 && intDigits + dec > maxDigits)
                dec = maxDigits - intDigits;
            return ToString(value, dec < 0 ? 0 : dec, false);
        }

        /// <summary>Digits before the point (at least 1).</summary>
        internal static int IntegerDigits(double value)
        {
            var abs = Math.Abs(value);
            return abs >= 1 ? (int)Math.Floor(Math.Log10(abs)) + 1 : 1;
        }

        /// <summary>Fixed decimals; trimZero drops trailing zeros after the point.</summary>
        public static string ToString(double value, int decimals, bool trimZero)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);
            var text = Math.Round(value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero)
                .ToString("F" + Math.Max(0, decimals), CultureInfo.InvariantCulture);
            if (trimZero && text.Contains("."))
                text = text.TrimEnd('0').TrimEnd('.');
            if (text == "-0" || (text.StartsWith("-") && text.Trim('-', '0', '.').Length == 0))
                text = text.Substring(1);
            return text;
        }
    }

    public static class DoubleExtension
    {
        public static string ToString(this double value, int digits, int decimals, int maxDigits)
            => XConvert.ToString(value, digits, decimals, maxDigits);

        public static string ToString(this double value, int decimals, bool trimZero)
            => XConvert.ToString(value, decimals, trimZero);
    }
}
