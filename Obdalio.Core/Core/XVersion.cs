using System.Text.RegularExpressions;

namespace Obdalio.Core
{
    /// <summary>
    /// A firmware/software version as the device reports it. Text keeps the string as received;
    /// Major/Minor/Build/Revision are the first four numbers found in it (missing ones are 0).
    /// </summary>
    public class XVersion : IComparable<XVersion>
    {
        public static readonly XVersion Default = new XVersion();

        public string Text { get; }
        public int Major => Numbers[0];
        public int Minor => Numbers[1];
        public int Build => Numbers[2];
        public int Revision => Numbers[3];
        private int[] Numbers { get; }

        public XVersion() : this("0.0.0.0")
        {
        }

        public XVersion(string text)
        {
            Text = text ?? string.Empty;
            Numbers = new int[4];
            var i = 0;
            foreach (Match m in Regex.Matches(Text, @"\d+"))
            {
                if (i >= 4) break;
                int.TryParse(m.Value, out Numbers[i++]);
            }
        }

        public int CompareTo(XVersion other)
        {
            if (other == null) return 1;
            for (int i = 0; i < 4; i++)
            {
                var c = Numbers[i].CompareTo(other.Numbers[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        /// <summary>Versions are equal when their four numbers are.</summary>
        public override bool Equals(object obj) => obj is XVersion v && CompareTo(v) == 0;
        public override int GetHashCode() => ((Major * 397 ^ Minor) * 397 ^ Build) * 397 ^ Revision;

        public static bool operator ==(XVersion a, XVersion b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(XVersion a, XVersion b) => !(a == b);
        public static bool operator >(XVersion a, XVersion b) => a != null && a.CompareTo(b) > 0;
        public static bool operator <(XVersion a, XVersion b) => b > a;
        public static bool operator >=(XVersion a, XVersion b) => !(a < b);
        public static bool operator <=(XVersion a, XVersion b) => !(a > b);

        public override string ToString() => Text;
    }
}
