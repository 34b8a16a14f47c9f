// Stand-in for Prism.Mvvm.BindableBase (Prism.Core, not served here): ZALVOTRA.ShutdownTool's view model only derives from it.
using System.ComponentModel;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
