/*
 * Converts between temperature in °C and PTC resistance using Rt = Rtn·exp(Bp·(T − Tn)), with T
 * and Tn in kelvin. An optional TtoB can replace the constant Bp. EtoT then iterates,
 * re-evaluating B at each new estimate.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class PTC_Converter : TSensorConverterBase
    {
        public double Rtn { get; set; }
        /// <summary>
        /// Tn is in kelvin, because TtoR subtracts it from a kelvin value and RtoT adds it to one.
        /// </summary>
        public double Tn { get; set; }
        public double Bp { get; set; }
        /// <summary>
        /// When set, this replaces Bp in TtoR and EtoT. It receives the temperature in kelvin, not Celsius.
        /// </summary>
        public Func<double, double> TtoB = null;  // 支持BP(t)函数

        public PTC_Converter() { }
        public PTC_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, 
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit, 
            double Rtn, double Tn, double Bp, Func<double, double> TtoB)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)

        {
            this.Rtn = Rtn;
            this.Tn = Tn;
            this.Bp = Bp;
            this.TtoB = TtoB;
        }

        public override double TtoE(double t)
        {
            double R = TtoR(t, Rtn, Tn, Bp, TtoB);
            if (double.IsNaN(R) || double.IsNegativeInfinity(R) || double.IsPositiveInfinity(R))
            {
                return double.NaN;
            }
            else return R;
        }

        public override double EtoT(double ohm)
        {
            double t = RtoT(ohm, Rtn, Tn, Bp);
            // With TtoB set, B is taken at the last estimate until the temperature settles.
            for (int i = 0; TtoB != null && i < 100; i++)
            {
                double last = t;
                // t is in °C, so it is shifted back to kelvin before calling TtoB, which expects
                // kelvin.
                t = RtoT(ohm, Rtn, Tn, TtoB(t - AbsoluteZero));
                if (Math.Abs(t - last) <= PrecisionLimit)
                    break;
            }
            // Unlike TtoE, the result is returned as computed, without mapping infinities to NaN.
            return t;
        }

        public static readonly double AbsoluteZero = -273.15;  // 绝对零度的摄氏温度
        /// <summary>
        /// For example, ohm equal to Rtn makes the log zero, so t equals Tn in kelvin and the
        /// method returns Tn − 273.15 in °C.
        /// </summary>
        public static double RtoT(double ohm, double Rtn, double Tn, double Bp)
        {
            // 参考规程：Rt = Rtn * exp(Bp (t-Tn))   =>    t = ln(Rt/Rtn)/Bp + Tn
            double t = Math.Log(ohm / Rtn) / Bp + Tn;
            return t + AbsoluteZero;
        }

        public static double TtoR(double celsius, double Rtn, double Tn, double Bp, Func<double, double> TtoB)
        {
            // 参考规程：Rt = Rtn * exp(Bp (t-Tn))
            var t = celsius - AbsoluteZero;
            var B = Bp;
            if (TtoB != null)
                B = TtoB(t);
            return Rtn * Math.Exp(B * (t - Tn));
        }
    }
}
