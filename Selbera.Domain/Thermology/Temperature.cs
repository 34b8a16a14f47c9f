/*
 * Temperature quantity whose unit must belong to the temperature collection; CreateInstance lets
 * the base conversions return Temperature objects.
 */
using System;

namespace Selbera.Domain.Thermology
{
    [Serializable]
    public class Temperature : PhysicalQuantity
    {
        public static Temperature Empty { get { return new Temperature(double.NaN, Unit.unknown); } }

        public Temperature() { }

        public Temperature(double value, Unit unit)
        {
            _value = value;
            // Any other unit, such as Ohm, is replaced by unknown, which makes the instance empty.
            _unit = TemperatureUnitCollection.Units.Contains(unit) ? unit : Unit.unknown;
        }

        public override DomainUnitCollectionBase UnitCollection { get { return TemperatureUnitCollection.Units; } }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }
    }
}
