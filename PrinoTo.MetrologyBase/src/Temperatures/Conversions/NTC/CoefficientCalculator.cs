namespace PrinoTo.MetrologyBase.Temperatures.Conversions.NTC
{
    /// <summary>
    /// How NTC_Converter.GetCoefficients fits: a polynomial in ln R of PolynomialOrder (Steinhart–Hart
    /// leaves out the square), or the B value around the fixed point Rn at Tn (°C).
    /// </summary>
    public class CoefficientCalculator
    {
        public bool IsPolynomial { get; set; }
        public bool IsSteinhartHart { get; set; }
        public int PolynomialOrder { get; set; }
        public double Rn { get; set; }
        public double Tn { get; set; }
    }
}
