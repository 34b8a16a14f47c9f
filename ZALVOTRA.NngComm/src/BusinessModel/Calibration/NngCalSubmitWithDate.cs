/*
 * Plain data holder with no logic; Date is free text with no format check, and Role defaults to
 * Manufacturer.
 */
using ZALVOTRA.Common;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // 日付を持つ単一モードユニットの校正提出情報
    public class NngCalSubmitWithDate
    {
        public string Id { get; set; }
        public string Date { get; set; }
        public NngCalibrationRole Role { get; set; } = NngCalibrationRole.Manufacturer;
        public bool IsMultiRange { get; set; }
    }
}
