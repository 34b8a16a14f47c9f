using ZALVOTRA.Common;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// Head height correction settings; with Pressure/PressureUnitID/Ptype it is also the request
    /// of GetHeightCorrectionValue. Height, density and gravity are metric or imperial by IsMetric.
    /// </summary>
    public class NngHeightCorrection
    {
        public bool Enable { get; set; }
        public bool IsMetric { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
        public double Gravity { get; set; }
        public double Temperature { get; set; }
        public string TemperatureUnitText { get; set; }
        public double TemperatureLow { get; set; }
        public double TemperatureHigh { get; set; }
        public double Pressure { get; set; }
        public int PressureUnitID { get; set; }
        public NngPressureType Ptype { get; set; }
    }
}
