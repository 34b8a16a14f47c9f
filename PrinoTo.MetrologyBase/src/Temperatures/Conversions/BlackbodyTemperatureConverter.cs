/*
 * Works out the temperature a radiation thermometer sees from a source with emissivity epsilon at
 * refTemp, in surroundings at enTemp. It mixes Planck-style terms at one fixed wavelength and then
 * inverts the mix to get a temperature. The correction method returns that temperature minus
 * refTemp, in refTemp's unit.
 */
using System;
using Selbera.Domain.Thermology;


namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class BlackbodyTemperatureConverter
    {
        public static readonly double c1 = 3.7418E-16;
        public static readonly double c2 = 0.014388;
        public static readonly double lambda = 10.3E-6;

        public static Temperature GetBlackbodyLightTemperature(double epsilon, Temperature refTemp, Temperature enTemp)
        {
            try
            {
                // With epsilon of exactly 1, no environment term is added, and refTemp is returned
                // converted to °C.
                if (epsilon == 1d)
                    return refTemp.ToUnit(TemperatureUnit.C);
                else
                {
                    var refV = refTemp.ToUnit(TemperatureUnit.K).Value;
                    var enV = enTemp.ToUnit(TemperatureUnit.K).Value;

                    // 参考 《作为热力学温度测量的辐射测温法》(国际建议 ITS-90) 改写
                    var C = epsilon / (Math.Exp(c2 / (lambda * refV)) - 1) + (1 - epsilon) / (Math.Exp(c2 / (lambda * enV)) - 1);
                    // Inverts exp(c2/(λT)) − 1 = 1/C to get T in kelvin. The result is refTemp
                    // when epsilon is 1 or when enTemp equals refTemp.
                    var result = c2 / (lambda * Math.Log((1 / C) + 1));


                    Temperature lightTemp = new Temperature(result, TemperatureUnit.K);
                    return lightTemp.ToUnit(TemperatureUnit.C);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure, such as a null from the method above, is caught and returned as NaN. With
        /// epsilon 1 the result is 0, apart from rounding in the unit conversions.
        /// </summary>
        public static double GetBlackbodyCorrectionValue(double epsilon, Temperature refTemp, Temperature enTemp)
        {
            try
            {
                var lightTemp = GetBlackbodyLightTemperature(epsilon, refTemp, enTemp).ToUnit(refTemp.Unit);
                var result = lightTemp.Value - refTemp.Value;
                return result;
            }
            catch
            {
                return double.NaN;
            }
        }
       
    }
}
