using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// A choice of decimal places on the unit conversion screen, with its example text.
    /// </summary>
    public class PressureDecimalsInfo : SimpleViewModel
    {
        public int Decimals { get; set; }
        public string DecimalsExample { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetPropertyValue(ref _isSelected, value); }
        }
    }
}
