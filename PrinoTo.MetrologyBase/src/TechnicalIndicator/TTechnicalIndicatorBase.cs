/*
 * Abstract base for temperature-sensor indicators that holds the grade, the temperature range,
 * uncertainty text, display digit counts, and the certificate uncertainty with its coverage
 * factor, all stored through SetPropertyValue.
 */
using System;
using System.Xml.Serialization;
using PrinoTo.MetrologyBase.Temperatures;

namespace PrinoTo.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// XmlInclude registers Temperature with XmlSerializer so values of that type can be written
    /// and read through these indicators.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Temperature))]
    public abstract class TTechnicalIndicatorBase : TechnicalIndicatorBase
    {
        #region 字段和属性



        private string _Grade;

        public string Grade
        {
            get { return _Grade; }
            set { SetPropertyValue(ref _Grade, value); }
        }

        /// <summary>
        /// Read by the derived classes' ConvertToConversionArgs, which treat a null or empty range
        /// as no range at all.
        /// </summary>
        private TemperatureRange _Range;

        public TemperatureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value); }
        }

        public string _Uncertainty;

        public string Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value); }
        }
        /// <summary>
        /// Digit counts default to 4 here and to 3 for temperatures.
        /// </summary>
        public short _DecimalDigits = 4;
        public short DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value); }
        }
        public short _TDecimalDigits = 3;

        public short TDecimalDigits
        {
            get { return _TDecimalDigits; }
            set { SetPropertyValue(ref _TDecimalDigits, value); }
        }


        /// <summary>
        /// Both certificate values are nullable; null means no value has been given.
        /// </summary>
        private double? _UncertaintyOfCertificate;

        public double? UncertaintyOfCertificate
        {
            get { return _UncertaintyOfCertificate; }
            set { SetPropertyValue(ref _UncertaintyOfCertificate, value, () => UncertaintyOfCertificate); }
        }

        private double? _KofUncertainty;

        public double? KofUncertainty
        {
            get { return _KofUncertainty; }
            set { SetPropertyValue(ref _KofUncertainty, value, () => KofUncertainty); }
        }
        #endregion 字段和属性
    }
}
