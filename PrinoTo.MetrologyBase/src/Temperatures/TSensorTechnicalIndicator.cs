/*
 * Abstract base for temperature-sensor indicators. It stores a graduation type and a smart-sensor
 * flag through SetPropertyValue. It provides virtual defaults that subclasses override: an unknown
 * signal unit, a null converter and null conversion args. Callers of GetConverter or
 * ConvertToConversionArgs must therefore handle null.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using PrinoTo.MetrologyBase.TechnicalIndicator;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using System.Linq.Expressions;

namespace PrinoTo.MetrologyBase.Temperatures
{
    [Serializable()]
    public abstract class TSensorTechnicalIndicator : TTechnicalIndicatorBase
    {
        private string _GraduationTypeID;
        private bool _IsSmartSensor;


        /// <summary>
        /// Subclasses that override only the getter, as BTCTechnicalIndicator and
        /// STCTechnicalIndicator do, still inherit this setter. Assigning stores the value in
        /// _GraduationTypeID, but reading returns the subclass's constant.
        /// </summary>
        public virtual string GraduationTypeID
        {
            get
            {
                return _GraduationTypeID;
            }
            set
            {
                SetPropertyValue(ref _GraduationTypeID, value, nameof(GraduationTypeID));
            }
        }


        public virtual Unit ElectricySignalUnit
        {
            get
            {
                return Unit.unknown;
            }
        }

        public virtual TSensorConverterBase GetConverter()
        {
            return null;
        }

        public virtual TSensorConversionArgs ConvertToConversionArgs()
        {
            return null;
        }

        public bool IsSmartSensor
        {
            get
            {
                return _IsSmartSensor;
            }
            set
            {
                SetPropertyValue(ref _IsSmartSensor, value, () => this.IsSmartSensor);
            }
        }




    }
}
