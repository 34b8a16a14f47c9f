using System.Collections.Generic;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions.NTC
{
    /// <summary>
    /// Result of an NTC fit: the polynomial coefficients keyed by power, or Rn, Tn and Beta.
    /// </summary>
    public class NTCCoefficientParams
    {
        public NTCCoefficientParams(bool isPolynomial, bool isSteinhartHart)
        {
            IsPolynomial = isPolynomial;
            IsSteinhartHart = isSteinhartHart;
        }

        public bool IsPolynomial { get; private set; }
        public bool IsSteinhartHart { get; private set; }
        public List<KeyValuePair<int, double>> Parameters { get; } = new List<KeyValuePair<int, double>>();
        public double Rn { get; set; }
        public double Tn { get; set; }
        public double Beta { get; set; }
    }
}
