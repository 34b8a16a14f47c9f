using Selbera.Exceptions.Domain;

namespace Selbera.Domain
{
    public static class UnitConverter
    {
        /// <summary>
        /// True when a value in one unit can be expressed in the other (same unit or same collection).
        /// </summary>
        public static bool HasBridge(Unit from, Unit to)
        {
            if ((object)from == null || (object)to == null) return false;
            if (from == to) return from != Unit.unknown;
            return from.Collection != null && from.Collection == to.Collection;
        }

        public static double Convert(double value, Unit from, Unit to)
        {
            if (from == to) return value;
            if (!HasBridge(from, to))
                throw new CalculateException(string.Format("No conversion from {0} to {1}!", from, to));
            return (from.Ratio * value + from.Offset - to.Offset) / to.Ratio;
        }

        /// <summary>
        /// Converts a difference of two values (the offsets cancel).
        /// </summary>
        public static double ConvertSpan(double value, Unit from, Unit to)
        {
            if (from == to) return value;
            if (!HasBridge(from, to))
                throw new CalculateException(string.Format("No conversion from {0} to {1}!", from, to));
            return from.Ratio * value / to.Ratio;
        }
    }
}
