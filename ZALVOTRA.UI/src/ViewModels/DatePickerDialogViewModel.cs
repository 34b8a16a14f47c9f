using PrinoTo.Framework.MVVM;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// A date to pick (shown by the "DatePickerDialog" view); it starts at the given date, or today
    /// when none is given.
    /// </summary>
    public class DatePickerDialogViewModel : MaterialDialogViewModelBase
    {
        public override string ViewKey => "DatePickerDialog";

        private DateTime? _selectDate;
        public DateTime? SelectDate
        {
            get { return _selectDate; }
            set { SetPropertyValue(ref _selectDate, value); }
        }

        public DatePickerDialogViewModel() : this(default(DateTime))
        {
        }

        public DatePickerDialogViewModel(DateTime date)
        {
            SelectDate = date == default(DateTime) ? DateTime.Today : date;
        }
    }
}
