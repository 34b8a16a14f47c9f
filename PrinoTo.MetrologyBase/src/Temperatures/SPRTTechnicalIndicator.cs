/*
 * Holds the settings of a platinum-resistance sensor: the Rtp and a, b, c, d, a4, b4 coefficients,
 * W100 and W660_323, the wire type and the high- and low-range types. Each value sits in a backing
 * field with a default and is exposed through a property whose setter hands the field by reference
 * to the base SetPropertyValue together with the property name. The signal unit and graduation
 * type are fixed by getter-only overrides. GetConverter passes the whole instance and a precision
 * limit to SPRTConverter, which turns ohms into temperature.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Formulae.Temperature.SPRTS;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions;

namespace PrinoTo.MetrologyBase.Temperatures
{
    /// <summary>
    /// Settings of a platinum-resistance sensor. The electrical signal is in ohms.
    /// </summary>
    [Serializable()]
    public class SPRTTechnicalIndicator : TSensorTechnicalIndicator
    {
        /// <summary>
        /// A public const, so its text is compiled into every piece of code that reads it, and it
        /// can be read without an instance.
        /// </summary>
        public const string XmlNodeID = "IPlatinumThermalResistanceQ";

        /// <summary>
        /// Defaults to four-wire connection until set.
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;

        /// <summary>
        /// Default coefficients, used until they are set. _c and _d have no initializer and start
        /// at 0.
        /// </summary>
        public double _Rtp = 25.4022d;
        /// <summary>
        /// These coefficient fields are public, so assigning one directly skips the matching
        /// property and its SetPropertyValue call; go through the properties when the change should
        /// pass that path.
        /// </summary>
        public double _a = -1.24E-4d;
        public double _b = -2.7E-5d;
        public double _c;
        public double _d;
        public double _a4 = -1.19E-4d;
        public double _b4 = -4E-6d;

        
        /// <summary>
        /// Default W100. _W660_323 has no initializer and starts at 0.
        /// </summary>
        private double _W100 = 1.3927400;
        private double _W660_323;
        /// <summary>
        /// Default range types for the high and low ranges.
        /// </summary>
        private SPRT_HR_Type _HRType = SPRT_HR_Type.A8B8;
        private SPRT_LR_Type _LRType = SPRT_LR_Type.A4B4;

        /// <summary>
        /// There is no setter, so every instance reports ohms whatever its coefficients or range
        /// types are.
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get
            {
                return ResistanceUnit.Ohm;
            }
        }

        /// <summary>
        /// Setters pass the name through nameof, so a rename keeps the notified property name in
        /// step.
        /// </summary>
        public RTDWireType WireType
        {
            get
            {
                return _WireType;
            }
            set
            {
                // The field is passed by ref so that the base method can store the new value into
                // this backing field itself.
                SetPropertyValue(ref _WireType, value, nameof(WireType));
            }
        }

        public override string GraduationTypeID
        {
            get
            {
                // This is a constant, the same for every instance and unaffected by any setting.
                return "SPRT";
            }
        }


        public double Rtp
        {
            get
            {
                return this._Rtp; ;
            }
            set
            {
                SetPropertyValue(ref _Rtp, value, nameof(Rtp));
            }
        }

        public double a
        {
            get
            {
                return this._a;
            }
            set
            {
                SetPropertyValue(ref _a, value, nameof(a));
            }
        }

        public double b
        {
            get
            {
                return this._b;
            }
            set
            {
                SetPropertyValue(ref _b, value, nameof(b));
            }
        }

        public double c
        {
            get
            {
                return this._c;
            }
            set
            {
                SetPropertyValue(ref _c, value, nameof(c));
            }
        }

        public double d
        {
            get
            {
                return this._d;
            }
            set
            {
                SetPropertyValue(ref _d, value, nameof(d));
            }
        }

        public double a4
        {
            get
            {
                return this._a4;
            }
            set
            {
                SetPropertyValue(ref _a4, value, nameof(a4));
            }
        }

        public double b4
        {
            get
            {
                return this._b4;
            }
            set
            {
                SetPropertyValue(ref _b4, value, nameof(b4));
            }
        }

        public double W100
        {
            get
            {
                return _W100;
            }
            set
            {
                SetPropertyValue(ref _W100, value, nameof(W100));
            }
        }
        public double W660_323
        {
            get
            {
                return _W660_323;
            }
            set
            {
                SetPropertyValue(ref _W660_323, value, nameof(W660_323));
            }
        }


        public SPRT_HR_Type HRType
        {
            get
            {
                return _HRType;
            }
            set
            {
                SetPropertyValue(ref _HRType, value, nameof(HRType));
            }
        }

        public SPRT_LR_Type LRType
        {
            get
            {
                return _LRType;
            }
            set
            {
                SetPropertyValue(ref _LRType, value, nameof(LRType));
            }
        }

        /// <summary>
        /// The literal 10E-8 equals 1e-7, not 1e-8.
        /// </summary>
        public override TSensorConverterBase GetConverter()
        {
            // Each call builds a new SPRTConverter from this instance and caches nothing, so
            // callers that need one converter should keep the returned object.
            return new SPRTConverter(this, 10E-8);
        }

    }
}
