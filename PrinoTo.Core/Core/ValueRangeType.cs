/*
 * A value type holding two double ends, per-end inclusion flags and a unit string; NaN at either
 * end marks it empty. Contains and ToString both check emptiness first, then apply the flags.
 */
namespace PrinoTo.Core
{
    /// <summary>
    /// A numeric range with its unit text, e.g. (-1000~1000) cm; each end may be open or closed.
    /// </summary>
    public struct ValueRangeType
    {
        public static readonly ValueRangeType Empty = new ValueRangeType(double.NaN, double.NaN, string.Empty);

        public ValueRangeType(double lowerValue, double upperValue, string unit, bool isContainLower = true, bool isContainUpper = true)
        {
            LowerValue = lowerValue;
            UpperValue = upperValue;
            Unit = unit;
            IsContainLower = isContainLower;
            IsContainUpper = isContainUpper;
        }

        public double LowerValue { get; set; }
        public double UpperValue { get; set; }
        public string Unit { get; set; }
        public bool IsContainLower { get; set; }
        public bool IsContainUpper { get; set; }

        public bool IsEmpty => double.IsNaN(LowerValue) || double.IsNaN(UpperValue);

        public bool Contains(decimal value)
        {
            if (IsEmpty)
                return false;
            // The doubles are converted to decimal for comparison; an end outside decimal's range,
            // such as infinity, throws OverflowException.
            decimal lower = (decimal)LowerValue;
            decimal upper = (decimal)UpperValue;
            // For example, with lower 0 open and upper 10 closed, 0 is excluded and 10 is
            // included.
            bool aboveLower = IsContainLower ? value >= lower : value > lower;
            bool belowUpper = IsContainUpper ? value <= upper : value < upper;
            return aboveLower && belowUpper;
        }

        public override string ToString()
        {
            if (IsEmpty)
                return string.Empty;
            // Lower 0 closed, upper 10 open and unit cm give "[0~10)cm"; the numbers use the
            // current culture's format.
            return (IsContainLower ? "[" : "(") + LowerValue + "~" + UpperValue + (IsContainUpper ? "]" : ")") + Unit;
        }
    }
}
