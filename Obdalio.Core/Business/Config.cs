using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business.Config
{
    public class FilterConfig
    {
        public bool Enable { get; set; }
        public FilterType FilterType { get; set; } = FilterType.FirstOrder;
        public double FilterTimeSeconds { get; set; } = 1;
        /// <summary>Share of the gap to the new reading taken per sample (0..1).</summary>
        public double FirstOrderFilterFactor { get; set; } = 0.3;
        /// <summary>A jump larger than this follows at once (QuickFollow kinds).</summary>
        public double MaxDelta { get; set; }
        public Unit MaxDeltaUnit { get; set; }
    }

    public class StabilityConfig
    {
        public bool Enable { get; set; }
        public StabilityType StabilityType { get; set; } = StabilityType.StabilityValue;
        public double StabilityValue { get; set; }
        public Unit StabilityUnit { get; set; }
        public bool IsStabilityValueInPercent { get; set; }
        /// <summary>Percent of the range's span.</summary>
        public double StabilityValueInPercent { get; set; } = 0.01;
        public double StabilityTimeSeconds { get; set; } = 10;
    }

    public class TareConfig
    {
        public bool Enable { get; set; }
        public double TareValue { get; set; }
        /// <summary>Unit of TareValue; null means the reading's own unit.</summary>
        public Unit Unit { get; set; }
    }

    public class HeightCorrectionConfig
    {
        public bool Enable { get; set; }
        public UnitsType UnitsType { get; set; } = UnitsType.Metric;
        /// <summary>Height of the device under test above the reference (m, or ft for SAE/Imperial).</summary>
        public double Height { get; set; }
        /// <summary>Density of the medium (kg/m³, or lb/ft³).</summary>
        public double Density { get; set; } = 1.205;
        /// <summary>Local gravity (m/s², or ft/s²).</summary>
        public double Gravity { get; set; } = 9.80665;
        public double TemperatureValue { get; set; } = 20;
        public Unit TemperatureUnit { get; set; } = Obdalio.Core.TemperatureUnit.C;
    }
}
