using MaterialDesignThemes.Wpf;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Framework.MVVM
{
    /// <summary>
    /// View model of a MaterialDesign dialog: ViewKey names the exported user control that shows it,
    /// DialogIdentifier the DialogHost it is shown in.
    /// </summary>
    public abstract class MaterialDialogViewModelBase : ViewModel
    {
        public abstract string ViewKey { get; }

        public object DialogIdentifier { get; set; }

        public virtual void OnOpenning(object sender, DialogOpenedEventArgs eventArgs)
        {
        }

        public virtual void OnClosing(object sender, DialogClosingEventArgs eventArgs)
        {
        }
    }
}
