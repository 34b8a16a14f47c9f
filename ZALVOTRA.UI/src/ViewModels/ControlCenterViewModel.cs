using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The control center: the screen lock switch, taken over by the caller when closed with true.
    /// </summary>
    public class ControlCenterViewModel : ViewModel
    {
        private bool _isLockScreen;
        public bool IsLockScreen
        {
            get { return _isLockScreen; }
            set { SetPropertyValue(ref _isLockScreen, value); }
        }

        public IDelegateCommand ConfirmCommand { get; }
        public IDelegateCommand CancelCommand { get; }

        public ControlCenterViewModel(bool canLockScreen, bool isLockScreen)
        {
            IsLockScreen = isLockScreen;
            ConfirmCommand = new DelegateCommand(() => RaiseCloseRequest(true));
            CancelCommand = new DelegateCommand(() => RaiseCloseRequest(false));
        }
    }
}
