/*
 * Converts between thermocouple voltage (mV) and temperature (℃) for a calibrated B-type sensor by
 * adding a per-sensor deviation to the standard B-type curve. GetEA turns the sensor's calibration
 * voltages into deviations from that curve. TtoE picks or blends one of those deviations for a
 * temperature and adds it to the standard voltage. EtoT inverts TtoE by bisection, starting from
 * the standard-curve temperature, and reports any failure as ERROR_VALUE.
 */
using System;
using Selbera.Domain.Formulae.Temperature;
using Selbera.Domain.Formulae.Temperature.TCS;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class STC_B_Converter : TCConverter
    {
        /// <summary>
        /// The constructor fills this with an as-cast, so it is null when the indicator is not a
        /// BTCTechnicalIndicator; GetEA then catches the resulting exception and returns null.
        /// </summary>
        BTCTechnicalIndicator _SensorParameter;

        /// <summary>
        /// 传感器技术参数
        /// </summary>
        public BTCTechnicalIndicator SensorParameter
        {
            get { return _SensorParameter; }
            set { _SensorParameter = value; }
        }

        #region 核心Convert方法
        /// <summary>
        /// Standard B-type reference curve: EtoT takes its initial guess from it, TtoE its base
        /// voltage, and GetEA measures deviations against it.
        /// </summary>
        private TC ibtcConverter = TC.B;

        public STC_B_Converter(TSensorTechnicalIndicator parameter, double precisionLimit)
            : base(precisionLimit)
        {
            _SensorParameter = parameter as BTCTechnicalIndicator;
        }

        /// <summary>
        /// 电信号(mV)->温度(℃)
        /// </summary>
        /// <param name="e">电信号(mV)</param>
        public override double EtoT(double e)
        {
            double[] ea = this.GetEA();
            if (ea == null)
                return ERROR_VALUE;

            // A voltage at or below the first point's deviation minus 0.002 mV returns 25 ℃ at
            // once, with no search.
            if (e <= ea[0] - 0.002)  //小于0点
            {
                return 25;
            }

            double result = ERROR_VALUE;

            double x = ibtcConverter.ConvertToTemperature(e);

            int time = 0;
            double minT = x - 20;
            double maxT = x + 20;
            double X = 0;
            double minResult = TtoE(x - 20);
            double maxResult = TtoE(x + 20);
            double TResult = 0;

            X = (minT + maxT) / 2;
            TResult = TtoE(X) - e;
            try
            {
                // Bisection runs for up to 101 passes while the voltage residual exceeds
                // PrecisionLimit. When the midpoint and minT residuals differ in sign the root is
                // in the lower half, so maxT moves down; otherwise minT moves up.
                while (time <= 100 && Math.Abs(TResult) > this.PrecisionLimit && TResult != 0)
                {
                    X = (minT + maxT) / 2;
                    TResult = TtoE(X) - e;

                    minResult = TtoE(minT) - e;
                    maxResult = TtoE(maxT) - e;

                    if (TResult * minResult < 0)
                    {
                        maxT = X;
                    }
                    else
                    {
                        minT = X;
                    }
                    time++;

                    // When all three residuals share a sign the root is not bracketed, so the
                    // interval is rebuilt around x and widened by 20 ℃ per pass; after the third
                    // pass it runs from x−60 to x+60.
                    if (TResult > 0 && minResult > 0 && maxResult > 0 || TResult < 0 && minResult < 0 && maxResult < 0)
                    {
                        minT = x - 20 * time;
                        maxT = x + 20 * time;
                    }
                }
                // Once the passes run out, the midpoint is accepted only if it equals a bound,
                // meaning the interval has collapsed to floating-point resolution.
                if (time > 100)
                {
                    X = (minT + maxT) / 2;
                    if (X == minT || X == maxT)
                        result = X;
                    else
                        result = ERROR_VALUE;
                }
                else
                {
                    result = X;
                }
            }
            catch
            {
                result = ERROR_VALUE;
            }

            return result;
        }

        /// <summary>
        /// 温度(℃)->电信号(mV)
        /// </summary>
        /// <param name="t">温度(℃)</param>
        public override double TtoE(double t)
        {
            double result = ERROR_VALUE;
            double et = 0;
            double ea = 0;
            double[] eas = this.GetEA();
            if (eas == null)
                return ERROR_VALUE;
            double[] ts = this.SensorParameter.GetTArgs();
            // The scan expects ts in ascending order. Up to 30 ℃ above ts[i], the deviation at i
            // is used. From 30 to 70 ℃ above, it is blended linearly over 40 ℃ toward i+1, so t =
            // ts[0]+50 takes the midpoint of eas[0] and eas[1]. Past the last point, the last
            // deviation applies.
            for (int i = 0; i < ts.Length; i++)
            {
                if (t <= ts[i] + 30)
                {
                    if (i == 0)
                    {
                        if (t <= ts[i] + 30 && t >= ts[i] - 300)
                        {
                            ea = eas[i];
                        }
                        else
                        {
                            // More than 300 ℃ below the first point, the deviation is scaled
                            // linearly from zero at 23 ℃, and it is zero below 23 ℃.
                            if (t >= 23)
                                ea = (eas[i] - et) * ((t - 23) / (ts[i] - 23));
                            else
                                ea = 0;
                        }
                    }
                    else
                        ea = eas[i];

                    break;
                }
                else if (t > ts[i] + 30 && t < ts[i] + 70)
                {
                    if (i == ts.Length - 1)
                        ea = eas[i];
                    else
                        ea = eas[i] + (eas[i + 1] - eas[i]) * ((t - ts[i] - 30) / 40);
                    break;
                }
                else if (i == ts.Length - 1)
                    ea = eas[i];
            }
            result = ibtcConverter.ConvertToElectrical(t);
            if (result != ERROR_VALUE && ea != ERROR_VALUE) result += ea;
            return result;
        }

        /// <summary>
        /// 获取修正的温度和电信号数组
        /// </summary>
        public double[] GetEA()
        {
            try
            {
                double[] ts = this.SensorParameter.GetTArgs();
                double[] eas = this.SensorParameter.GetEArgs();
                // Fewer than five calibration voltages gives null, which makes both TtoE and EtoT
                // return ERROR_VALUE.
                if (eas.Length < 5)
                {
                    return null;
                }
                for (int i = 0; i < eas.Length; i++)
                {
                    eas[i] = eas[i] - ibtcConverter.ConvertToElectrical(ts[i]);
                }

                return eas;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
