/*
 * Describes a thermocouple of graduation type "B" whose signal is in millivolts. It holds five
 * reference EMF readings, one per temperature from 1100 to 1500 in steps of 100, as editable
 * values. GetEArgs and GetTArgs return these as two index-aligned arrays. GetConverter passes the
 * whole indicator to STC_B_Converter, so a converter reflects the readings held at the moment it
 * is created.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.Temperatures.Conversions;

namespace PrinoTo.MetrologyBase.Temperatures
{
    [Serializable()]
    public class BTCTechnicalIndicator : TSensorTechnicalIndicator
    {
        public const string XmlNodeID = "IBThermocoupleQ";

        /// <summary>
        /// Default EMF readings, one for each temperature in GetTArgs at the same position. Each
        /// has a public backing field and a property whose setter goes through the base
        /// SetPropertyValue with the property name.
        /// </summary>
        public double _C1100 = 5.78;
        public double _C1200 = 6.786;
        public double _C1300 = 7.848;
        public double _C1400 = 8.956;
        public double _C1500 = 10.099;

        public override Unit ElectricySignalUnit
        {
            get
            {
                return VoltageUnit.mV;
            }
        }

        public override string GraduationTypeID
        {
            get
            {
                return "B";
            }
        }

        public double C1100
        {
            get
            {
                return this._C1100;
            }
            set
            {
                SetPropertyValue(ref _C1100, value, nameof(C1100));
            }
        }
        public double C1200
        {
            get
            {
                return this._C1200;
            }
            set
            {
                SetPropertyValue(ref _C1200, value, nameof(C1200));
            }
        }
        public double C1300
        {
            get
            {
                return this._C1300;
            }
            set
            {
                SetPropertyValue(ref _C1300, value, nameof(C1300));
            }
        }
        public double C1400
        {
            get
            {
                return this._C1400;
            }
            set
            {
                SetPropertyValue(ref _C1400, value, nameof(C1400));
            }
        }
        public double C1500
        {
            get
            {
                return this._C1500;
            }
            set
            {
                SetPropertyValue(ref _C1500, value, nameof(C1500));
            }
        }

        /// <summary>
        /// Element i of this array pairs with element i of GetTArgs, so C1100 pairs with 1100 and
        /// C1500 with 1500. Both arrays always have five entries in the same order.
        /// </summary>
        public double[] GetEArgs()
        {
            return new double[] { C1100, C1200, C1300, C1400, C1500 };
        }
        public double[] GetTArgs()
        {
            return new double[] { 1100, 1200, 1300, 1400, 1500 };
        }



        /// <summary>
        /// A new converter is built on each call from this indicator and the tolerance 10E-8, which
        /// is 1×10⁻⁷.
        /// </summary>
        public override TSensorConverterBase GetConverter()
        {
            return new STC_B_Converter(this,10E-8);
        }


    }
}
