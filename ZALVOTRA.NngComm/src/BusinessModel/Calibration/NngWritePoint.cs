/*
 * Extends NngReplyMsg with one point's data; RefValue and CalValue are strings, and PointIndex is
 * not checked against PointsCount here.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // センサーパラメータを更新する際のコンテンツ
    public class NngWritePoint : NngReplyMsg
    {
        public string Id { get; set; }
        public int PointsCount { get; set; }
        public int PointIndex { get; set; }
        public string RefValue { get; set; }
        public string CalValue { get; set; }
        /// <summary>
        /// Stays Manufacturer when a caller does not set it.
        /// </summary>
        public NngCalibrationRole Role { get; set; } = NngCalibrationRole.Manufacturer;
        public bool IsMultiRange { get; set; }
    }
}
