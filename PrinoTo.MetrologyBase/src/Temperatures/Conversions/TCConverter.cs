/*
 * Converts with a standard thermocouple curve chosen by this converter's Name, with no per-sensor
 * correction. Each conversion looks up the TC definition again, and the constructors only forward
 * to TSensorConverterBase. The calibrated converters derive from this class and pass their
 * bisection tolerance through it.
 */
using Selbera.Domain;
using Selbera.Domain.Formulae.Temperature;
using Selbera.Domain.Formulae.Temperature.TCS;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    public class TCConverter : TSensorConverterBase
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TCConverter() { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="precisionLimit">快速逼近法 允许的误差范围</param>
        public TCConverter(double precisionLimit)
            : base(precisionLimit)
        {
        }

        /// <summary>
        /// precisionLimit defaults here to 0.0000001, the residual tolerance that the bisection in
        /// the derived converters compares against.
        /// </summary>
        public TCConverter(int sensorTypeID, string name, string officalName,
            double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit,
            bool isConvertible, double precisionLimit = 0.0000001) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
        }

        /// <summary>
        /// 电信号(mV)->温度(℃)
        /// </summary>
        /// <param name="e">电信号(mV)</param>
        public override double EtoT(double e)
        {
            TC sensor = TC.GetTCByName(this.Name);
            // An unrecognised Name gives NaN, whereas the calibrated converters signal failure
            // with ERROR_VALUE.
            if (sensor == null) return double.NaN;
            return sensor.ConvertToTemperature(e);
        }

        /// <summary>
        /// 温度(℃)->电信号(mV)
        /// </summary>
        /// <param name="t">温度(℃)</param>
        public override double TtoE(double t)
        {
            TC sensor = TC.GetTCByName(this.Name);
            // This is the same name lookup as EtoT, so a Name that resolves for one direction
            // resolves for both.
            if (sensor == null) return double.NaN;
            return sensor.ConvertToElectrical(t);
        }
    }
}
