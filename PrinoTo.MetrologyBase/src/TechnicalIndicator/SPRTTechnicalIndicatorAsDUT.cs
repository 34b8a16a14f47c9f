/*
 * Describes a standard platinum resistance thermometer used as a device under test: ohm signal,
 * fixed SPRT graduation type, a wire connection starting at four-wire, and high- and low-range
 * type selections. Each setter hands the backing field and new value to the base SetPropertyValue.
 */
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using System;
using Selbera.Domain.Formulae.Temperature.SPRTS;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace PrinoTo.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// Standard platinum thermometer as device under test, read in ohms with four-wire default.
    /// </summary>
    [Serializable]
    public class SPRTTechnicalIndicatorAsDUT : TSensorTechnicalIndicator
    {
        private RTDWireType _WireType = RTDWireType.Wire4;
        /// <summary>
        /// Until set, both range types hold their enum's zero value, since nothing here initialises
        /// them.
        /// </summary>
        private SPRT_HR_Type _HRType;
        private SPRT_LR_Type _LRType;
        public const string XmlNodeID = "IIndustrySPRTQ";
        public override Unit ElectricySignalUnit
        {
            get { return ResistanceUnit.Ohm; }
        }
        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value);
            }
        }
        /// <summary>
        /// Read-only and fixed, so every instance reports the same graduation type.
        /// </summary>
        public override string GraduationTypeID
        {
            get
            {
                return "SPRT";
            }
        }

        public SPRT_HR_Type HRType
        {
            get { return _HRType; }
            set { SetPropertyValue(ref _HRType, value); }
        }

        public SPRT_LR_Type LRType
        {
            get { return _LRType; }
            // Writes go through SetPropertyValue instead of assigning the field directly, so the
            // base class sees each change.
            set { SetPropertyValue(ref _LRType, value); }
        }
    }
}
