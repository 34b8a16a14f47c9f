using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The lock screen: unlocking closes it with true; a lock lifted elsewhere closes it from outside.
    /// </summary>
    public class LockScreenViewModel : ViewModel
    {
        public IDelegateCommand UnlockCommand { get; }

        public LockScreenViewModel()
        {
            UnlockCommand = new DelegateCommand(() => RaiseCloseRequest(true));
        }
    }
}
