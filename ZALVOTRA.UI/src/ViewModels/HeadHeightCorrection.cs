/*
 * Holds the bindable head-height correction state as display strings that join a number and its
 * unit, such as '100 cm'. The metric defaults are 100 cm, 1.293 kg/m³ labelled Air, 9.8 m/s², 25
 * °C and a 0–50 temperature range. Fill loads stored values from an NngHeightCorrection, choosing
 * the unit suffixes from its IsMetric flag.
 */
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.Module;

namespace ZALVOTRA.ViewModels
{

    public class HeadHeightCorrection : SimpleViewModel
    {      
        bool _IsEnable = false;
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }


        SystemOfUnit _CurrentSystemOfUnit;
        public SystemOfUnit CurrentSystemOfUnit
        {
            get { return _CurrentSystemOfUnit; }
            set { SetPropertyValue(ref _CurrentSystemOfUnit, value, () => CurrentSystemOfUnit); }
        }

        /// <summary>
        /// A label only; the editing view model derives it from the density value, and Fill leaves
        /// it unchanged.
        /// </summary>
        string _MediumDensityName = "Air";
        public string MediumDensityName
        {
            get { return _MediumDensityName; }
            set { SetPropertyValue(ref _MediumDensityName, value, () => MediumDensityName); }
        }

        /// <summary>
        /// The suffixes on these strings must match the ones AltitudeDiffCorrViewModel strips
        /// before calling double.Parse, or parsing fails.
        /// </summary>
        string _MediumDensityNum = "1.293 kg/m³";
        public string MediumDensityNum
        {
            get { return _MediumDensityNum; }
            set { SetPropertyValue(ref _MediumDensityNum, value, () => MediumDensityNum); }
        }


        string _AltitudeDiff = "100 cm";
        public string AltitudeDiff
        {
            get
            {
                return _AltitudeDiff;
            }
            set
            {
                SetPropertyValue(ref _AltitudeDiff, value, () => AltitudeDiff);
            }
        }

        string _GravitationalAcceleration = "9.8 m/s²";
        public string GravitationalAcceleration
        {
            get
            {
                return _GravitationalAcceleration;
            }
            set
            {
                SetPropertyValue(ref _GravitationalAcceleration, value, () => GravitationalAcceleration);
            }
        }

        string _Temperature = "25 °C";
        public string Temperature
        {
            get
            {
                return _Temperature;
            }
            set
            {
                SetPropertyValue(ref _Temperature, value, () => Temperature);
            }
        }

        /// <summary>
        /// Stripped from Temperature before parsing, so Temperature must end with exactly this
        /// text.
        /// </summary>
        string _TemperatureUnit = "°C";
        public string TemperatureUnit
        {
            get
            {
                return _TemperatureUnit;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnit, value, () => TemperatureUnit);
            }
        }


        /// <summary>
        /// Limits for the temperature keyboard; Fill replaces them only when it receives a
        /// temperature unit.
        /// </summary>
        double _TemperatureLow = 0;
        public double TemperatureLow
        {
            get { return _TemperatureLow; }
            set { SetPropertyValue(ref _TemperatureLow, value, () => TemperatureLow); }
        }

        double _TemperatureHigh = 50;
        public double TemperatureHigh
        {
            get { return _TemperatureHigh; }
            set
            {
                SetPropertyValue(ref _TemperatureHigh, value, () => TemperatureHigh);
            }
        }

        /// <summary>
        /// Takes the module's stored correction, in the unit system it was stored in. The
        /// temperature keeps its text and limits when the module gives no temperature unit.
        /// </summary>
        public void Fill(NngHeightCorrection stored)
        {
            bool isMetric = stored.IsMetric;
            IsEnable = stored.Enable;
            CurrentSystemOfUnit = isMetric ? SystemOfUnit.MetricSystem : SystemOfUnit.ImperialSystem;
            // A stored Height of 100 with IsMetric true becomes '100 cm'; the same value with
            // IsMetric false becomes '100 in', with no conversion.
            AltitudeDiff = stored.Height + (isMetric ? " cm" : " in");
            MediumDensityNum = stored.Density + (isMetric ? " kg/m³" : " lb/ft³");
            GravitationalAcceleration = stored.Gravity + (isMetric ? " m/s²" : " ft/s²");
            if (!string.IsNullOrEmpty(stored.TemperatureUnitText))
            {
                TemperatureUnit = stored.TemperatureUnitText;
                // Rebuilt from the stored unit, so 25 with '°F' gives '25 °F'.
                Temperature = stored.Temperature + " " + TemperatureUnit;
                TemperatureLow = stored.TemperatureLow;
                TemperatureHigh = stored.TemperatureHigh;
            }
        }
    }
}
