using System;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions.Arguments
{
    /// <summary>
    /// Thermistor coefficients by B value: Rtn at Tn (°C) and Bp, or Bp(t) through TtoB.
    /// </summary>
    public class ThermistorThermometerConversionArgs : TSensorConversionArgs
    {
        public double Rtn { get; set; }
        public double Tn { get; set; }
        public double Bp { get; set; }
        public Func<double, double> TtoB { get; set; }
    }
}
