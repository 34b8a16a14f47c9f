using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Calibration;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 多点校准历史: the calibration points stored in the module (reference and measured values),
    /// with their date and unit, for the role the screen was opened with.
    /// </summary>
    public class SysCalMultipointHistoryViewModel : WindowViewModelBase
    {
        public string CalDate { get; }
        public string UnitText { get; }
        public List<NngCalPoint> Points { get; } = new List<NngCalPoint>();

        public SysCalMultipointHistoryViewModel(SysCalModuleInfo calInfo)
        {
            var request = new NngModuleCalibration
            {
                Id = calInfo.ID,
                PType = calInfo.PType,
                Role = calInfo.IsMfc ? NngCalibrationRole.Manufacturer : NngCalibrationRole.User,
                IsMultiRange = calInfo.IsMultiRange,
            };
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.ReadCalPointList, request).GetNngModel<NngCalPointList>();
            if (reply != null && reply.IsOK)
            {
                CalDate = reply.CalDate;
                UnitText = reply.UnitText;
                Points = reply.PointList;
            }
        }
    }
}
