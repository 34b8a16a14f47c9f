/*
 * One calibration point: a reference value and its calibrated value, both kept as text.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    public class NngCalPoint
    {
        public string RefValue { get; set; }
        public string CalValue { get; set; }
    }
}
