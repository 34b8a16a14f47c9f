using System.Collections.ObjectModel;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.ModuleCalibration;
using ZALVOTRA.Views;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 多点校准: starts the calibration of one module and lists its default points (no more than its
    /// point mode allows); each point is written to the module when its edit is confirmed, Save
    /// confirms the calibration. Closing without a confirmed calibration aborts it.
    /// </summary>
    public class SysCalMultipointViewModel : WindowViewModelBase
    {
        private readonly ICalibrationModule _Module;
        private readonly string _ModuleId;
        private readonly double _Low;
        private readonly double _High;
        private bool _Confirmed;

        public string UnitText { get; }

        public bool IsStarted { get; }

        public ObservableCollection<MultipointCalInfo> Points { get; }

        public IDelegateCommand EditPointCommand { get; }

        public SysCalMultipointViewModel(ICalibrationModule module, string moduleId)
        {
            _Module = module;
            _ModuleId = moduleId;
            var points = module.ReadDefaultCalibrationPoint(out var unit, out _Low, out _High);
            UnitText = unit;
            Points = new ObservableCollection<MultipointCalInfo>(points.Take((int)module.GetCalibrationPointMode()));
            EditPointCommand = new DelegateCommand<MultipointCalInfo>(EditPoint);
            IsStarted = module.StartCalibration();
            if (!IsStarted)
                ShowResult(false);
        }

        private void EditPoint(MultipointCalInfo point)
        {
            var edit = new SysCalPointEditViewModel(point, _ModuleId, UnitText, _Low, _High);
            if (_uiVisualizer.ShowDialog("SysCalPointEditWindow", edit) != true)
                return;
            if (!_Module.WriteCalibrationPoint(point.Index, Points.Count, (float)edit.RefValue, (float)edit.CalValue))
            {
                ShowResult(false);
                return;
            }
            Points[Points.IndexOf(point)] = new MultipointCalInfo { Index = point.Index, RefValue = edit.RefValue, CalValue = edit.CalValue };
        }

        /// <summary>
        /// 确认校准: the window closes once the module has taken the calibration.
        /// </summary>
        public override void Save()
        {
            _Confirmed = _Module.ConfirmCalibration();
            ShowResult(_Confirmed);
            if (_Confirmed)
                RaiseCloseRequest(true);
        }

        public override void OnClosed(EventArgs e)
        {
            if (!_Confirmed)
                _Module.AborbCalibration();
            base.OnClosed(e);
        }

        private static void ShowResult(bool isOK)
        {
            var rd = LanguageHelper.LanguageResource;
            new InformationDialog(rd["Tip"].ToString(), (isOK ? rd["Completed"] : rd["Failed"]).ToString(), isOK).ShowDialog();
        }
    }
}
