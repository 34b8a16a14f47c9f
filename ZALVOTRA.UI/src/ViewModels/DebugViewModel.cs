using ZALVOTRA.MasterStyle;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The maintenance debug screen.
    /// </summary>
    public class DebugViewModel : WindowViewModelBase
    {
    }
}
