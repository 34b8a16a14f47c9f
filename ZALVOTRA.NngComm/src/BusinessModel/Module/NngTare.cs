/*
 * Tare settings: an on/off switch, the tare value and its unit by id and name.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngTare
    {
        public bool Enable { get; set; }
        public double TareValue { get; set; }
        public int TareUnitId { get; set; }
        public string TareUnitName { get; set; }
    }
}
