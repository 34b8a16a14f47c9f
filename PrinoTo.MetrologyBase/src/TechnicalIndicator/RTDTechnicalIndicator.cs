/*
 * Describes a resistance thermometer's technical indicator: wire connection, R0 and the a, b, c
 * coefficients, with the signal read in ohms. ConvertToConversionArgs turns these, together with
 * the inherited temperature range, into RTDConversionArgs for the temperature conversion code.
 * Every setter routes its write through the view-model base's SetPropertyValue.
 */
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using PrinoTo.MetrologyBase.Temperatures.Conversions.Arguments;
using System;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace PrinoTo.MetrologyBase.TechnicalIndicator
{
    [Serializable]
    public class RTDTechnicalIndicator : TSensorTechnicalIndicator
    {
        /// <summary>
        /// The electrical signal of this sensor is read as resistance in ohms.
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get { return ResistanceUnit.Ohm; }
        }
        #region 字段和属性
        /// <summary>
        /// Defaults to four-wire connection until set.
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;
        public const string XmlNodeID = "IIndustryRTDQ";
        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value);
            }
        }
        public double _R0;
        public double R0
        {
            get { return _R0; }
            set
            {
                SetPropertyValue(ref _R0, value);
            }
        }
        public double _a;
        public double a
        {
            get { return _a; }
            set
            {
                SetPropertyValue(ref _a, value);
            }
        }
        public double _b;
        public double b
        {
            get { return _b; }
            set
            {
                SetPropertyValue(ref _b, value);
            }
        }
        public double _c;
        public double c
        {
            get { return _c; }
            set
            {
                SetPropertyValue(ref _c, value);
            }
        }
        #endregion 字段和属性

        #region 方法


        public override TSensorConversionArgs ConvertToConversionArgs()
        {
            RTDConversionArgs args = new RTDConversionArgs();
            // A null or empty Range leaves TMin, TMax and TUnit at the defaults of a new
            // RTDConversionArgs; otherwise the bounds and unit are copied from the range.
            if (Range != null && !Range.IsEmpty())
            {
                args.TMin = Range.Lower.Value;
                args.TMax = Range.Upper.Value;
                args.TUnit = Range.Unit;
            }
            // Coefficients are copied as they stand, so any that were never set go across as 0.
            args.R0 = R0;
            args.a = a;
            args.b = b;
            args.c = c;
            return args;
        }


        #endregion 方法



    }
}
