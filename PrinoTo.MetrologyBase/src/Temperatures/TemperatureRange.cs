/*
 * A temperature interval with Lower and Upper ends. Its constructors and factory methods copy the
 * given temperatures. When the ends come in different units, the upper end is converted to the
 * lower end's unit, or both ends become empty when no unit bridge exists.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace PrinoTo.MetrologyBase.Temperatures
{
    [Serializable()]
    public class TemperatureRange : PhysicalQuantityRange
    {

        /// <summary>
        /// One shared instance with NaN at both ends and Unit.unknown, returned by every read of
        /// Empty.
        /// </summary>
        private static TemperatureRange _Empty = new TemperatureRange(double.NaN, double.NaN, Unit.unknown);
        public static TemperatureRange Empty
        {
            get { return _Empty; }
        }

        public TemperatureRange()
        {
        }

        public TemperatureRange(double down, double up, Unit unit)
        {
            this.Lower = new Temperature(down, unit);
            this.Upper = new Temperature(up, unit);
        }

        public TemperatureRange(Temperature down, Temperature up)
        {
            this.Lower = new Temperature(down.Value ,  down.Unit);
            this.Upper = new Temperature(up.Value , up.Unit);
            // For mixed units the upper end is converted to the lower end's unit. For example, 0
            // °C and 300 K give an upper end of about 26.85 °C. Without a unit bridge, both ends
            // become Temperature.Empty.
            if (down.Unit != up.Unit)
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit) )
                {
                    Upper = up.ToUnit(down.Unit);
                }
                else
                {
                    Lower = Upper = Temperature.Empty;
                }
            }
        }


        /// <summary>
        /// 转换到特定的量纲单位
        /// </summary>
        /// <param name="unit">目标量纲单位</param>
        /// <returns>转换后得到的量化值</returns>
        public TemperatureRange ToUnit(Unit unit)
        {
            return ToOtherUnit(unit) as TemperatureRange;
        }


        /// <summary>
        /// 判断区间完全包含某物理量或其区间
        /// </summary>
        /// <param name="p">用于比较的物理量 或其区间</param>
        /// <returns>当物理量单位不同时 转换为本体单位后判断</returns>
        public bool? Contains_Span(PhysicalQuantity p)
        {
            // An empty range returns null rather than false, so callers can tell "no range" apart
            // from "not contained". A null or empty p, or a unit with no bridge, gives false.
            if (IsEmpty())
                return null;
            else if (p == null || p.IsEmpty())
                return false;
            else if (!UnitConverter.HasBridge(this.Lower.Unit, p.Unit))
                return false;
            else
            {
                // p is converted to Lower's unit before the comparison. The result is true only
                // when p lies between Lower and Upper inclusive.
                if (Lower.Unit != p.Unit)
                    p = p.ToOtherUnit_Span(Lower.Unit);
                return this.Lower <= p && this.Upper >= p;

            }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get
            {
                return TemperatureUnitCollection.Units;
            }
        }

        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Temperature(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // The new range goes through the Temperature-pair constructor, so ends with mixed
            // units are reconciled as described there.
            return new TemperatureRange(new Temperature(lower.Value, lower.Unit), new Temperature(upper.Value, upper.Unit));
        }
    }
}
