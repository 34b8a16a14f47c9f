using PrinoTo.Framework.MVVM;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// A time of day to pick (shown by the "TimePickerDialog" view), starting at the current time.
    /// </summary>
    public class TimePickerDialogViewModel : MaterialDialogViewModelBase
    {
        public override string ViewKey => "TimePickerDialog";

        private DateTime _selectTime = DateTime.Now;
        public DateTime SelectTime
        {
            get { return _selectTime; }
            set { SetPropertyValue(ref _selectTime, value); }
        }
    }
}
