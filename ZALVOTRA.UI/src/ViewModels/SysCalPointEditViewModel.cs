/*
 * Edits one calibration point for SysCalMultipointViewModel, which reads RefValue and CalValue
 * after this window closes with true. The constructor copies the point and subscribes to live
 * data, so CalValue is replaced by the module's calibration value on each update while the module
 * is online. Dispose removes that handler. RefValue changes only through the keypad, within the
 * range the caller gives.
 */
using NngInteractiveFramework;
using PrinoTo.Core;
using PrinoTo.Framework;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 校准点编辑: the standard value of one calibration point, entered on the keypad within the
    /// module's range, and the module's measured value, which follows the module's live calibration
    /// value until Save takes both.
    /// </summary>
    public class SysCalPointEditViewModel : WindowViewModelBase
    {
        private readonly string _ModuleId;
        /// <summary>
        /// _Low and _High bound the keypad input; the caller takes them from the module's default
        /// calibration points.
        /// </summary>
        private readonly double _Low;
        private readonly double _High;

        public int Index { get; }

        public string UnitText { get; }

        private double _RefValue;
        public double RefValue
        {
            get => _RefValue;
            set => SetPropertyValue(ref _RefValue, value);
        }

        private double _CalValue;
        public double CalValue
        {
            get => _CalValue;
            set => SetPropertyValue(ref _CalValue, value);
        }

        public IDelegateCommand EditRefValueCommand { get; }

        public SysCalPointEditViewModel(MultipointCalInfo point, string moduleId, string unit, double low, double high)
        {
            _ModuleId = moduleId;
            _Low = low;
            _High = high;
            Index = point.Index;
            UnitText = unit;
            RefValue = point.RefValue;
            CalValue = point.CalValue;
            EditRefValueCommand = new DelegateCommand(EditRefValue);
            // Until Dispose removes this handler, live updates keep overwriting CalValue,
            // including the value the point started with.
            NngModelDefine.Entity.LiveDataReceived += LiveDataReceived;
        }

        private void LiveDataReceived(List<NngLiveData> datas)
        {
            // Only this module's entry counts, and only while it is online. If the entry is absent
            // or offline, CalValue keeps its last value.
            var data = datas?.FirstOrDefault(o => o.Id == _ModuleId && o.IsOnline);
            if (data != null)
                CalValue = data.CalibrationValue;
        }

        private void EditRefValue()
        {
            // A NaN reference value opens the keypad empty instead of showing NaN. The low and
            // high limits and the unit go to the keypad as a ValueRangeType.
            var keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["Value"], new ValueRangeType(_Low, _High, UnitText), double.IsNaN(RefValue) ? string.Empty : RefValue.ToString());
            // A cancelled keypad, or text that does not parse as a double, leaves RefValue
            // unchanged.
            if (keyboard.ShowDialog() == true && double.TryParse(keyboard.ReturnValue, out var value))
                RefValue = value;
        }

        public override void Save()
        {
            // Nothing is written here; closing with true lets the caller write the point to the
            // module.
            RaiseCloseRequest(true);
        }

        protected override void Dispose(bool disposing)
        {
            NngModelDefine.Entity.LiveDataReceived -= LiveDataReceived;
            base.Dispose(disposing);
        }
    }
}
