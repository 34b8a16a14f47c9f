/*
 * Base for values paired with a unit, where each subclass supplies its unit collection and a
 * factory for new instances. A conversion checks the target unit against that collection and the
 * current unit, then calls UnitConverter and builds the result through CreateInstance. A
 * comparison first converts the right-hand quantity into the left-hand unit. The relational
 * operators and CompareTo throw CalculateException when no bridge exists, while == returns false.
 */
using System;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain
{
    /// <summary>
    /// A value with its unit. NaN or an unknown unit make it empty.
    /// </summary>
    [Serializable]
    public abstract class PhysicalQuantity : IComparable<PhysicalQuantity>, IFormattable
    {
        /// <summary>
        /// These defaults leave empty any instance that sets neither field.
        /// </summary>
        protected double _value = double.NaN;
        protected Unit _unit = Unit.unknown;

        public double Value { get { return _value; } }

        public Unit Unit { get { return _unit; } }

        public abstract DomainUnitCollectionBase UnitCollection { get; }

        public abstract PhysicalQuantity CreateInstance(double value, Unit unit);

        public bool IsEmpty()
        {
            return double.IsNaN(_value) || (object)_unit == null || _unit == Unit.unknown;
        }

        /// <summary>
        /// The same quantity in another unit of its collection; NaN with the unknown unit when there is no bridge.
        /// </summary>
        public PhysicalQuantity ToOtherUnit(Unit unit)
        {
            // A unit from another collection, or an empty source unit, yields an empty quantity
            // rather than an exception; for example 100 ℃ to K gives 373.15 K.
            if (!UnitCollection.Contains(unit) || !UnitConverter.HasBridge(_unit, unit))
                return CreateInstance(double.NaN, Unit.unknown);
            return CreateInstance(UnitConverter.Convert(_value, _unit, unit), unit);
        }

        /// <summary>
        /// Like ToOtherUnit, but the value is a span (a difference), so unit offsets do not apply.
        /// </summary>
        public PhysicalQuantity ToOtherUnit_Span(Unit unit)
        {
            if (!UnitCollection.Contains(unit) || !UnitConverter.HasBridge(_unit, unit))
                return CreateInstance(double.NaN, Unit.unknown);
            // Offsets are left out, so a 10 ℃ span becomes 10 K, where ToOtherUnit would give
            // 283.15 K.
            return CreateInstance(UnitConverter.ConvertSpan(_value, _unit, unit), unit);
        }

        public int CompareTo(PhysicalQuantity other)
        {
            return _value.CompareTo(ValueIn(other, _unit));
        }

        private static double ValueIn(PhysicalQuantity p, Unit unit)
        {
            // The same unit returns the value directly, without a bridge check.
            if (p.Unit == unit) return p.Value;
            if (!UnitConverter.HasBridge(p.Unit, unit))
                throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", p.Unit, unit));
            return UnitConverter.Convert(p.Value, p.Unit, unit);
        }

        public static bool operator ==(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            if ((object)p1 == null || (object)p2 == null) return (object)p1 == (object)p2;
            // Two empty quantities count as equal even though NaN never equals NaN; one empty side
            // makes them unequal.
            if (p1.IsEmpty() || p2.IsEmpty()) return p1.IsEmpty() && p2.IsEmpty();
            // Unlike the relational operators, unrelated units give false instead of throwing.
            if (!UnitConverter.HasBridge(p1.Unit, p2.Unit)) return false;
            // 0 ℃ == 273.15 K because 273.15 K converts to 273.15 - 273.15 = 0 ℃; the test is
            // exact floating-point equality.
            return p1.Value == ValueIn(p2, p1.Unit);
        }

        public static bool operator !=(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            return !(p1 == p2);
        }

        public static bool operator <(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            return p1.Value < ValueIn(p2, p1.Unit);
        }

        public static bool operator >(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            return p1.Value > ValueIn(p2, p1.Unit);
        }

        public static bool operator <=(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            return p1.Value <= ValueIn(p2, p1.Unit);
        }

        public static bool operator >=(PhysicalQuantity p1, PhysicalQuantity p2)
        {
            return p1.Value >= ValueIn(p2, p1.Unit);
        }

        public override bool Equals(object obj)
        {
            return obj is PhysicalQuantity && this == (PhysicalQuantity)obj;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode() ^ (_unit == null ? 0 : _unit.GetHashCode());
        }

        public override string ToString()
        {
            if (IsEmpty()) return string.Empty;
            // No separator is added, so 25 ℃ prints as "25℃".
            return string.Format("{0}{1}", _value, _unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty()) return string.Empty;
            // Format and provider apply only to the number; the unit text is appended as is.
            return _value.ToString(format, provider) + _unit;
        }
    }
}
