/*
 * Calibration parameter for the RefJoint algorithm with locator 6, holding a correction and its
 * unit.
 */
using PrinoTo.Configuration;
using Selbera.Domain;

namespace PrinoTo.Models
{
    [CalParameterLocator(6)]
    public class ReferenceJointParameter : CalibrationParameter
    {
        public ReferenceJointParameter()
        {
            AlgoType = CalibrationAlgoType.RefJoint;
            AlgoTypeID = CalibrationAlgoType.RefJoint.ID;
        }
        private double _Correction;

        public double Correction
        {
            get { return _Correction; }
            set { SetPropertyValue(ref _Correction, value, () => Correction); }
        }

        private Unit _Unit;

        public Unit Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }
        public override int GetHashCode()
        {
            // Equals is inherited, so equality rests on this sum of the base hash, the unit's
            // Value hash and the hash of Correction's current-culture text.
            return (base.GetHashCode() + Unit.Value.GetHashCode() + Correction.ToString().GetHashCode()).GetHashCode();
        }
    }
}
