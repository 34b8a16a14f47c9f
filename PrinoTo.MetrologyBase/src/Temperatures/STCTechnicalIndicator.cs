/*
 * Describes a thermocouple of graduation type "S" whose signal is in millivolts. It holds EMF
 * readings at the zinc, aluminium, antimony and copper fixed points, with the fixed-point
 * temperatures given as constants in °C. GetEArgs and GetTArgs pick the same three points, zinc,
 * copper, and either aluminium or antimony, so the two arrays stay index-aligned. GetConverter
 * passes the indicator to STC_S_Converter.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.Temperatures.Conversions;

namespace PrinoTo.MetrologyBase.Temperatures
{
    [Serializable()]
    public class STCTechnicalIndicator : TSensorTechnicalIndicator
    {
        public const string XmlNodeID = "ISThermocoupleQ";

        public const double ZINC_POINT = 419.527;  //锌点
        public const double ALUMINUM_POINT = 660.323;  //铝点
        /// <summary>
        /// Antimony has no default and starts at 0. Aluminium's default is used as long as it stays
        /// a positive number.
        /// </summary>
        public double _Antimony;
        public const double ANTIMONY_POINT = 630.63;  //锑点
        public const double COPPER_POINT = 1084.62;  //铜点

        /// <summary>
        /// Builds the fixed-point temperature in °C and compares it using Temperature's ==
        /// operator. The other three checks below work the same way.
        /// </summary>
        public static bool IsZincPoint(Temperature t)
        {
            Temperature v = new Temperature(ZINC_POINT, TemperatureUnit.C);
            return t == v;
        }
        public static bool IsAluminumPoint(Temperature t)
        {
            Temperature v = new Temperature(ALUMINUM_POINT, TemperatureUnit.C);
            return t == v;
        }
        public static bool IsAntimonyPoint(Temperature t)
        {
            Temperature v = new Temperature(ANTIMONY_POINT, TemperatureUnit.C);
            return t == v;
        }
        public static bool IsCopperPoint(Temperature t)
        {
            Temperature v = new Temperature(COPPER_POINT, TemperatureUnit.C);
            return t == v;
        }

        /// <summary>
        /// Default EMF readings for zinc, aluminium and copper, each settable through a property
        /// that goes through SetPropertyValue.
        /// </summary>
        public double _Zinc = 3.447;
        public double _Aluminum = 5.86;
        public double _Copper = 10.575;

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
                return "S";
            }
        }

        public double Zinc
        {
            get
            {
                return this._Zinc; ;
            }
            set
            {
                SetPropertyValue(ref _Zinc, value, nameof(Zinc));
            }
        }
        public double Aluminum
        {
            get
            {
                return this._Aluminum;
            }
            set
            {
                SetPropertyValue(ref _Aluminum, value, nameof(Aluminum));
            }
        }
        public double Antimony
        {
            get
            {
                return this._Antimony;
            }
            set
            {
                SetPropertyValue(ref _Antimony, value, nameof(Antimony));
            }
        }
        public double Copper
        {
            get
            {
                return this._Copper;
            }
            set
            {
                SetPropertyValue(ref _Copper, value, nameof(Copper));
            }
        }

        /// <summary>
        /// Aluminium is used when its reading is a positive number. Otherwise antimony takes its
        /// place. For example, Aluminum set to 0 or NaN gives {Zinc, Antimony, Copper}, paired with
        /// {419.527, 630.63, 1084.62} from GetTArgs.
        /// </summary>
        public double[] GetEArgs()
        {
            if (!Double.IsNaN(Aluminum) && Aluminum > 0)
                return new double[] { Zinc, Aluminum, Copper };
            else
                return new double[] { Zinc, Antimony, Copper };
        }
        public double[] GetTArgs()
        {
            if (!Double.IsNaN(Aluminum) && Aluminum > 0)
                return new double[] { ZINC_POINT, ALUMINUM_POINT, COPPER_POINT };
            else
                return new double[] { ZINC_POINT, ANTIMONY_POINT, COPPER_POINT };
        }



        public override TSensorConverterBase GetConverter()
        {
            return new STC_S_Converter(this, 10E-8);
        }


    }
}
