using System;
using PrinoTo.Windows.Mvvm;
using Selbera.Exceptions.Domain;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase{

	/// <summary>
	/// DataTypes for Metrology applications.
	/// </summary>
	[Serializable()]
	public abstract class PhysicalQuantityRange : SimpleViewModel, IFormattable, IEquatable<PhysicalQuantityRange>{
		public abstract DomainUnitCollectionBase UnitCollection{ get; }

		/// <summary>
		/// Generate new Physical Quantity instance.
		/// </summary>
		/// <param name="lowerValue"></param>
		/// <param name="unit"></param>
		/// <returns></returns>
		public abstract PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit);

		/// <summary>
		/// Generate new instance.
		/// </summary>
		/// <param name="lower"></param>
		/// <param name="upper"></param>
		/// <returns></returns>
		public abstract PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper);

		public PhysicalQuantityRange(){
		}

		/// <summary>
		/// Generate ranged physical quantity.
		/// </summary>
		/// <param name="down"></param>
		/// <param name="up"></param>
		/// <param name="unit"></param>
		public PhysicalQuantityRange(double down, double up, Unit unit){
			Lower = CreatePhysicalQuantity(down, unit);
			Upper = CreatePhysicalQuantity(up, unit);
		}

		/// <summary>
		/// Generate ranged physical quantity.
		/// Unit up will convert to unit down.
		/// </summary>
		/// <param name="down"></param>
		/// <param name="up"></param>
		public PhysicalQuantityRange(PhysicalQuantity down, PhysicalQuantity up){
			Lower = CreatePhysicalQuantity(down.Value, down.Unit);
			// Upper starts as up's raw number in down's unit and is replaced below when the units
			// differ, so the range always ends up in down's unit. With no conversion bridge, both
			// bounds become NaN with an unknown unit instead of throwing.
			Upper = CreatePhysicalQuantity(up.Value, down.Unit);
			if (down.Unit != up.Unit){
				if (UnitConverter.HasBridge(down.Unit, up.Unit))
					this.Upper = up.ToOtherUnit(down.Unit);
				else
					this.Lower = this.Upper = CreatePhysicalQuantity(Double.NaN, Unit.unknown);
			}
		}

		#region UI properties.
		private PhysicalQuantity _Upper;
		public PhysicalQuantity Upper{
			get { return _Upper; }
			set { SetPropertyValue(ref _Upper, value, "Upper"); }
		}

		private PhysicalQuantity _Lower;
		public PhysicalQuantity Lower{
			get { return _Lower; }
			set { SetPropertyValue(ref _Lower, value, "Lower"); }
		}

		/// <summary>
		/// Any property of Upper and Lower should return this value.
		/// </summary>
		public Unit Unit{
			get{
				// Lower is null until a constructor or the setter assigns it.
				if (_Lower == null) return Unit.unknown;  // initialize.
				return _Lower.Unit;
			}
		}
		#endregion

		#region Operators.
		#region Equal Operators.
		/// <summary>
		/// Compare between PhysicalQuantityRange.
		/// This will throw CalculateException on different domain type.
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public static bool operator ==(PhysicalQuantityRange r1, PhysicalQuantityRange r2){
			if ((object)r1 != null && (object)r2 != null){
				// Ranges of different concrete types throw rather than compare unequal. != goes
				// through this operator, so it can throw too.
				if (r1.GetType() != r2.GetType())
					throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", r1.GetType().ToString(), r2.GetType().ToString()));
				// Any two empty ranges are equal, whatever their values or units.
				if (r1.IsEmpty() && r2.IsEmpty()) return true;  // Same as empty.
				if (r1.IsEmpty() || r2.IsEmpty()) return false;
				return r1.Lower == r2.Lower && r1.Upper == r2.Upper;
			}
			// Two nulls are equal. Exactly one null is unequal and does not throw.
			if ((object)r1 == null && (object)r2 == null) return true;
			return false;
		}

		#region Unequal operator.
		/// <summary>
		/// Unequal operator.
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public static bool operator !=(PhysicalQuantityRange r1, PhysicalQuantityRange r2){
			return !(r1 == r2);
		}
		#endregion
		#endregion
		#endregion

		#region Contains implementation.
		/// <summary>
		/// Return true if clear contains another range.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		public bool Contains(PhysicalQuantityRange r){
			// Both bounds are inclusive, so a range contains an equal range.
			return this.Lower <= r.Lower && this.Upper >= r.Upper;
		}

		/// <summary>
		/// Return true if clear contains another physical quantity.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public bool Contains(PhysicalQuantity p){
			return this.Lower <= p && this.Upper >= p;
		}
		#endregion

		#region GetSpan implementation.
		/// <summary>
		/// Return range span.
		/// </summary>
		/// <returns></returns>
		public double GetSpan(){
			if (this.IsEmpty()) return 0;
			// Abs keeps the span positive even when the bounds are reversed, e.g. Lower 5 and
			// Upper 2 give 3.
			return Math.Abs(this.Upper.Value - this.Lower.Value);
		}

		/// <summary>
		/// Get range is double range.
		/// </summary>
		/// <returns></returns>
		public bool IsDoubleRange(){
			// The bounds must lie strictly on opposite sides of zero. A bound of exactly 0, as in
			// 0 to 10, does not count.
			return (this.Upper.Value > 0d && this.Lower.Value < 0d);
		}
		#endregion

		#region Object overridings.
		public bool Equals(PhysicalQuantityRange obj) {
			return (object)obj != null && obj.GetType() == this.GetType() && obj == this;
		}

		/// <summary>
		/// Return true if parameter object equals this.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj) {
			if (obj is PhysicalQuantityRange && obj.GetType() == this.GetType()) {
				return ((PhysicalQuantityRange)obj) == (this);
			}
			return false;
		}

		public override int GetHashCode(){
			return base.GetHashCode();
		}

		/// <summary>
		/// Return true if empty.
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty(){
			// One empty bound is enough to make the whole range empty.
			return (this.Lower.IsEmpty() || this.Upper.IsEmpty());
		}

		/// <summary>
		/// Return true if empty.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static bool IsEmpty(PhysicalQuantityRange range){
			return range.IsEmpty();
		}

		/// <summary>
		/// Return string. of 1.234 - 2.345 unit form.
		/// </summary>
		/// <returns></returns>
		public override string ToString(){
			if (this.IsEmpty()) return String.Empty;
			return String.Format("({0}～{1}){2}", this.Lower.Value, this.Upper.Value, this.Lower.Unit);
		}
		#endregion

		#region IFormattable overridings.
		public string ToString(string format, IFormatProvider provider){
			if (this.IsEmpty()) return String.Empty;
			return String.Format("({0}~{1}){2}", this.Lower.Value.ToString(format, provider), this.Upper.Value.ToString(format, provider), this.Lower.Unit);
		}
		#endregion

		/// <summary>
		/// User unit to other unit.
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		public PhysicalQuantityRange ToOtherUnit(Unit unit){
			// just a type check.
			if ((object)UnitCollection != null && UnitCollection.Contains(unit)){
				if (this.IsEmpty()){
					// An empty range is returned as this same instance, not as a new range.
					return this;
				}
				else{
					// A unit that is in the collection but has no bridge from the current unit
					// throws.
					if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
						throw new CalculateException(String.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));
					return CreatePhysicalQuantityRange(
						this.Lower.ToOtherUnit(unit),
						this.Upper.ToOtherUnit(unit)
						);
				}
			}
			// return NaN.
			else{
				// A unit outside UnitCollection, or a null collection, yields a NaN range with an
				// unknown unit rather than an exception.
				return CreatePhysicalQuantityRange(
					CreatePhysicalQuantity(Double.NaN, Unit.unknown),
					CreatePhysicalQuantity(Double.NaN, Unit.unknown)
					);
			}
		}
	}
}
