/*
 * Empty Prism bindable view model with no properties or commands.
 */
using Prism.Mvvm;

namespace ZALVOTRA.ShutdownTool
{
    public class MainViewModel : BindableBase
    {
        public MainViewModel()
        { }
    }
}
