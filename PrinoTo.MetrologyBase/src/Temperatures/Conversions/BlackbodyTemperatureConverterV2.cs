using System;
using Selbera.Domain.Thermology;


namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class BlackbodyTemperatureConverterV2
    {


        /// <summary>
        /// 根据相对发射率获得修正后的黑体炉温度
        /// </summary>
        /// <param name="blackbodyE"> 黑体炉发射率 </param>
        /// <param name="probeE"> 探头发射率 </param>
        /// <param name="refTemp"> 参考温度计显示值/T0 </param>
        /// <param name="enTemp"> 辐射温度计显示值/T </param>
        /// <returns> 修正后的黑体炉温度 </returns>
        public static Temperature GetBlackbodyLightTemperature(double blackbodyE, double probeE, Temperature refTemp, Temperature enTemp)
        {
            try
            {
                var refV = refTemp.ToUnit(TemperatureUnit.K).Value;
                var enV = enTemp.ToUnit(TemperatureUnit.K).Value;

                // 参考 《数字红外测温仪检定规程》
                // T = (  s0·T0^4 + (1-s0)·(s·T^4 + (1-s)·s0·T0^4)  ) ^ (1/4)
                var temp = blackbodyE * Math.Pow(refV, 4) + (1-blackbodyE) * ( probeE * Math.Pow(enV,4) + (1-probeE) * blackbodyE * Math.Pow(refV, 4));
                // Two square roots take the fourth root. A negative sum gives NaN from Math.Sqrt
                // rather than an exception.
                var temp1 = Math.Sqrt(temp);
                var result = Math.Sqrt(temp1);

                Temperature lightTemp = new Temperature(result, TemperatureUnit.K);
                return lightTemp.ToUnit(TemperatureUnit.C);
            }
            catch
            {
                // Any exception yields null. The correction method then fails on the null and
                // returns NaN.
                return null;
            }
        }

        /// <summary>
        /// 根据相对发射率获得修正后的黑体炉温度偏差修正
        /// </summary>
        /// <param name="blackbodyE"> 黑体炉发射率 </param>
        /// <param name="probeE"> 探头发射率 </param>
        /// <param name="refTemp"> 参考温度计显示值/T0 </param>
        /// <param name="enTemp"> 辐射温度计显示值/T </param>
        /// <returns> 温度偏差修正值 </returns>
        public static double GetBlackbodyCorrectionValue(double blackbodyE, double probeE, Temperature refTemp, Temperature enTemp)
        {
            try
            {
                // The correction is expressed in refTemp's unit as the converted minus the
                // reference value.
                var lightTemp = GetBlackbodyLightTemperature(blackbodyE, probeE, refTemp, enTemp).ToUnit(refTemp.Unit);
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
