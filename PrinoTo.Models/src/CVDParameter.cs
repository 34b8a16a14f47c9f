/*
 * Calibration parameter for the CVD algorithm, tagged with locator 3, holding R0, A, B and C with
 * preset defaults that apply until a setter replaces them.
 */
using PrinoTo.Configuration;

namespace PrinoTo.Models
{
    [CalParameterLocator(3)]
    public class CVDParameter : CalibrationParameter
    {
        public CVDParameter()
        {
            AlgoType = CalibrationAlgoType.CVD;
            AlgoTypeID = CalibrationAlgoType.CVD.ID;
        }

        private double _R0 = 100;

        public double R0
        {
            get { return _R0; }
            set { SetPropertyValue(ref _R0, value, () => R0); }
        }
        private double _A = 0.0039083;

        public double A
        {
            get { return _A; }
            set { SetPropertyValue(ref _A, value, () => A); }
        }
        private double _B = -5.775E-07;

        public double B
        {
            get { return _B; }
            set { SetPropertyValue(ref _B, value, () => B); }
        }
        private double _C = -4.186E-12;

        public double C
        {
            get { return _C; }
            set { SetPropertyValue(ref _C, value, () => C); }
        }
        
        
        public override int GetHashCode()
        {
            // Equals is inherited from CalibrationParameter and compares hash codes, so equality
            // rests on this: the four values are joined as current-culture strings, e.g. with the
            // defaults "100" followed by the text of A, B and C.
            var a = (R0.ToString() + A.ToString() + B.ToString() + C.ToString()).GetHashCode();
            return (base.GetHashCode() + a).GetHashCode();
        }
    }
}
