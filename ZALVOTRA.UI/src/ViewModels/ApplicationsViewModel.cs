using ZALVOTRA.MasterStyle;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The applications screen, opened from the title bar's application button.
    /// </summary>
    public class ApplicationsViewModel : WindowViewModelBase
    {
    }
}
