/*
 * Pairs one reading with the time it was taken. CompareTo and the four comparison operators look
 * only at Value, so Time never affects ordering or sorting. Value and Time are set only in the
 * constructor.
 */
using System;

namespace PrinoTo.MetrologyBase
{
    /// <summary>
    /// One reading and the time it was taken. Items compare by value; equality stays by reference.
    /// </summary>
    public class DataCollectorItem : IComparable<DataCollectorItem>
    {
        public DataCollectorItem(double value, DateTime time)
        {
            Value = value;
            Time = time;
        }

        public double Value { get; private set; }

        public DateTime Time { get; private set; }

        /// <summary>
        /// other must not be null, because its Value is read directly. NaN behaves differently here
        /// than in the operators below: CompareTo ranks NaN below every number (NaN against 1 gives
        /// -1), while every operator returns false when either Value is NaN.
        /// </summary>
        public int CompareTo(DataCollectorItem other)
        {
            return Value.CompareTo(other.Value);
        }

        public static bool operator >(DataCollectorItem i1, DataCollectorItem i2) { return i1.Value > i2.Value; }
        public static bool operator <(DataCollectorItem i1, DataCollectorItem i2) { return i1.Value < i2.Value; }
        public static bool operator >=(DataCollectorItem i1, DataCollectorItem i2) { return i1.Value >= i2.Value; }
        public static bool operator <=(DataCollectorItem i1, DataCollectorItem i2) { return i1.Value <= i2.Value; }
    }
}
