using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Formulae.Calculator;
using Selbera.Domain.Formulae.Temperature.SPRTS;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public static class SPRTConverterV3
    {
        /// <summary>
        /// Least-squares ITS-90 deviation coefficients from resistance ratios W = R/Rtp measured at set
        /// temperatures (°C → W): points above 0.01 °C fit the high range, those below it the low range.
        /// Returns the coefficients by name (a7, b7, c7, a4, b4, …); empty when a range cannot be fitted.
        /// </summary>
        public static List<KeyValuePair<string, double>> SetOverdeterminedEquationsAndSolve(SPRT_HR_Type hrType, SPRT_LR_Type lrType, Dictionary<double, double> tw)
        {
            PointValue[] rtp = { new PointValue(0.01, 1) };
            PointValue[] pos = tw.Where(p => p.Key > 0.01).Select(p => new PointValue(p.Key, p.Value)).ToArray();
            PointValue[] neg = tw.Where(p => p.Key < 0.01).Select(p => new PointValue(p.Key, p.Value)).ToArray();
            List<ParamDescription> paramDes;
            SPRT sprt;
            var result = new List<KeyValuePair<string, double>>();
            if (!SPRTCoefficientCalculator.GetCoefficients(rtp, pos, neg, hrType, lrType, out paramDes, out sprt))
                return result;
            result.AddRange(paramDes.Where(p => p.Description != "Rtp").Select(p => new KeyValuePair<string, double>(p.Description, p.ParamValue)));
            return result;
        }
    }
}
