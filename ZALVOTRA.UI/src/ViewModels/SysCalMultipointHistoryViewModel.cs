using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.ModuleCalibration;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 多点校准历史: the calibration points stored in the module (reference and measured values),
    /// with their date and unit, for the role the screen was opened with; a pressure module through
    /// the pressure calibration, any other through the humidity/temperature one. The calibration
    /// command opens a new multipoint calibration, after which the history is read again.
    /// </summary>
    public class SysCalMultipointHistoryViewModel : WindowViewModelBase
    {
        private readonly SysCalModuleInfo _CalInfo;
        private readonly ICalibrationModule _Module;

        private string _CalDate;
        public string CalDate
        {
            get => _CalDate;
            private set => SetPropertyValue(ref _CalDate, value);
        }

        private string _UnitText;
        public string UnitText
        {
            get => _UnitText;
            private set => SetPropertyValue(ref _UnitText, value);
        }

        private List<MultipointCalInfo> _Points = new List<MultipointCalInfo>();
        public List<MultipointCalInfo> Points
        {
            get => _Points;
            private set => SetPropertyValue(ref _Points, value);
        }

        public IDelegateCommand CalibrateCommand { get; }

        public SysCalMultipointHistoryViewModel(SysCalModuleInfo calInfo)
        {
            _CalInfo = calInfo;
            var role = calInfo.IsMfc ? NngCalibrationRole.Manufacturer : NngCalibrationRole.User;
            _Module = calInfo.CalModuleType == ModuleType.Pressure
                ? new PressureCalibrationModule(calInfo.ID, calInfo.PType, role, calInfo.IsMultiRange)
                : new HTCalibrationModule(calInfo.ID, calInfo.LowLimit, calInfo.HighLimit);
            CalibrateCommand = new DelegateCommand(Calibrate);
            Load();
        }

        private void Load()
        {
            Points = _Module.ReadCalibrationPoint(out var date, out var unit);
            CalDate = date;
            UnitText = unit;
        }

        private void Calibrate()
        {
            // Modal: the history is read again once the calibration window has closed.
            _uiVisualizer.ShowDialog("SysCalMultipointWindow", new SysCalMultipointViewModel(_Module, _CalInfo.ID));
            Load();
        }
    }
}
