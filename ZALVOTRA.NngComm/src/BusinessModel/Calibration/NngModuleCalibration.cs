/*
 * Plain data; PType is a public field, not a property, defaulting to Absolute, while Role defaults
 * to Manufacturer and IsMultiRange to false.
 */
using ZALVOTRA.Common;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // センサーが校正規格モードを入力します
    public class NngModuleCalibration
    {
        public string Id { get; set; }
        public NngPressureType PType = NngPressureType.Absolute;
        public NngCalibrationRole Role { get; set; } = NngCalibrationRole.Manufacturer;
        public bool IsMultiRange { get; set; }
    }
}
