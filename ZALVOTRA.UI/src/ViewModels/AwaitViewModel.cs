using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The screen shown while the backlight is off; it is closed from outside when it comes back on.
    /// </summary>
    public class AwaitViewModel : ViewModel
    {
    }
}
