namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// Settings of the selected functional item.
    /// </summary>
    public class NngModuleParameters
    {
        public int ReadRate { get; set; }
        public NngStability Stability { get; set; }
        public NngFilter Filter { get; set; }
        public NngTare Tare { get; set; }
        public NngHeightCorrection HeightCorrection { get; set; }
    }
}
