/*
 * Holds a temperature reading as a value and unit on the PhysicalQuantity base, restricted to the
 * units of the library's temperature unit collection. The Parse overloads build instances from
 * text, numbers or the library's own temperature type, and unparsable numeric text becomes NaN
 * instead of throwing. Each TryParse wraps the matching Parse and reports failure through IsEmpty.
 * Conversion to other units and back to the library type goes through the base-class conversion
 * methods.
 */
using System;
using System.Globalization;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures
{
    #region Temperature类

    /// <summary>
    /// 温度类
    /// </summary>
    [Serializable]
    public class Temperature : PhysicalQuantity
    {
        /// <summary>
        /// Creates a new NaN instance with the unknown unit on each read, so two reads of Empty are
        /// different objects.
        /// </summary>
        public static Temperature Empty
        {
            get
            {
                return new Temperature(double.NaN, Selbera.Domain.Unit.unknown);
            }
        }

        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                return Selbera.Domain.Thermology.TemperatureUnitCollection.Units;
            }
        }

        public Temperature()
        {
        }

        public Temperature(double value, Unit unit)
        {
            _value = value;
            // A unit not found in the temperature collection is not kept. The instance gets the
            // unknown unit while still holding the given value.
            if (this.UnitCollection.Contains(unit))
                _unit = unit;
            else
                _unit = Selbera.Domain.Unit.unknown;
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get
            {
                return UnitCollectionInstance;
            }
        }

        public static Temperature Parse(string value, string unit)
        {
            return Temperature.Parse(value, Unit.Parse(unit));
        }

        public static Temperature Parse(double value, string unit)
        {
            return new Temperature(value, Unit.Parse(unit));
        }

        public static Temperature Parse(string value, Unit unit)
        {
            double val = double.NaN;

            if (string.IsNullOrEmpty(value))
                return new Temperature(double.NaN, unit); // 没有转换成-1，有时候输入的温度有负值

            // Invariant culture with NumberStyles.Any reads "1,234.5" as 1234.5 and "-12.5" as
            // -12.5 whatever the machine's culture. Text that still fails to parse gives NaN with
            // the requested unit.
            if (!double.TryParse(value,
                                NumberStyles.Any,
                                CultureInfo.InvariantCulture,
                                out val))
                val = double.NaN;

            return new Temperature(val, unit);
        }

        public static Temperature Parse(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        public static bool TryParse(string value, string unit, out Temperature result)
        {
            // result is assigned whether or not IsEmpty reports it empty, so a false return still
            // leaves the parsed instance in result rather than null.
            result = Temperature.Parse(value, unit);
            if(result.IsEmpty())
                return false;

            return true;
        }

        public static bool TryParse(double value, string unit, out Temperature result)
        {
            result = Temperature.Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }

        public static bool TryParse(string value, Unit unit, out Temperature result)
        {
            result = Temperature.Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }

        public static bool TryParse(double value, Unit unit, out Temperature result)
        {
            result = Temperature.Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }
        /// <summary>
        /// To Unit, 如果没有，返回null
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Temperature ToUnit(Selbera.Domain.Unit unit)
        {
            // The as cast turns a base-class result that is not a Temperature, or is null, into
            // null.
            return ToOtherUnit(unit) as Temperature;
        }

        public Temperature ToUnit_Span(Selbera.Domain.Unit unit)
        {
            return ToOtherUnit_Span(unit) as Temperature;
        }

        public Selbera.Domain.Thermology.Temperature ToNorvotraValue()
        {
            // An empty reading maps to the library's Empty rather than copying its value and unit.
            if (this.IsEmpty()) return Selbera.Domain.Thermology.Temperature.Empty;
            return new Selbera.Domain.Thermology.Temperature(this.Value, this.Unit);
        }

        public static Temperature Parse(Selbera.Domain.Thermology.Temperature t)
        {
            return new Temperature(t.Value, t.Unit);
        }
    }

    #endregion
}
