/*
 * Describes a thermistor thermometer indicator: whether it is NTC, the Rtn, Tn and Bp values,
 * optional A, B and C parameters with a Steinhart–Hart switch, and a TtoB delegate, with the
 * signal read in kilo-ohms. ConvertToConversionArgs packs the range, Rtn, Tn, Bp and TtoB into
 * ThermistorThermometerConversionArgs.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions.Arguments;
using PrinoTo.MetrologyBase.Temperatures.Conversions;

namespace PrinoTo.MetrologyBase.TechnicalIndicator
{
    [Serializable]
    public class ThermistorThermometerIndicator : TSensorTechnicalIndicator
    {

        #region 字段和属性

        public const string XmlNodeID = "IThermistorThermometer";

        private bool _IsNTC;
        /// <summary>
        /// Resistance is read in kilo-ohms, unlike the ohms of the RTD indicator.
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get { return ResistanceUnit.kOhm; }
        }

        public bool IsNTC
        {
            get { return _IsNTC; }
            set { SetPropertyValue(ref _IsNTC, value, () => IsNTC); }
        }

        /// <summary>
        /// Nullable so the indicator can exist before these values are entered;
        /// ConvertToConversionArgs needs Rtn, Tn and Bp to be set.
        /// </summary>
        public double? _Rtn;

        public double? Rtn
        {
            get { return _Rtn; }
            set { SetPropertyValue(ref _Rtn, value, () => Rtn); }
        }
        public double? _Tn;

        public double? Tn
        {
            get { return _Tn; }
            set { SetPropertyValue(ref _Tn, value, () => Tn); }
        }
        public double? _Bp;

        public double? Bp
        {
            get { return _Bp; }
            set { SetPropertyValue(ref _Bp, value, () => Bp); }
        }
        public double? _ParameterA;

        public double? ParameterA
        {
            get { return _ParameterA; }
            set { SetPropertyValue(ref _ParameterA, value, () => ParameterA); }
        }
        public double? _ParameterB;

        public double? ParameterB
        {
            get { return _ParameterB; }
            set { SetPropertyValue(ref _ParameterB, value, () => ParameterB); }
        }
        public double? _ParameterC;

        public double? ParameterC
        {
            get { return _ParameterC; }
            set { SetPropertyValue(ref _ParameterC, value, () => ParameterC); }
        }


        private bool _IsSteinhartHart;

        public bool IsSteinhartHart
        {
            get { return _IsSteinhartHart; }
            set { SetPropertyValue(ref _IsSteinhartHart, value); }
        }


        #endregion 字段和属性

        #region 方法
        /// <summary>
        /// Public delegate field, null until a caller assigns it; it is handed to the conversion
        /// args as the same delegate and is not invoked here.
        /// </summary>
        public Func<double, double> TtoB = null;


        #endregion 方法

        public override TSensorConversionArgs ConvertToConversionArgs()
        {
            ThermistorThermometerConversionArgs args = new ThermistorThermometerConversionArgs();
            // Same range rule as the RTD indicator: a null or empty range leaves the argument
            // defaults in place.
            if (Range != null && !Range.IsEmpty())
            {
                args.TMin = Range.Lower.Value;
                args.TMax = Range.Upper.Value;
                args.TUnit = Range.Unit;
            }
            // Nullable.Value throws InvalidOperationException when the value is null, so a missing
            // Rtn, Tn or Bp stops the conversion here rather than producing zero.
            args.Rtn = Rtn.Value;
            args.Tn = Tn.Value;
            args.Bp = Bp.Value;
            args.TtoB = TtoB;
            return args;
        }
    }
}
