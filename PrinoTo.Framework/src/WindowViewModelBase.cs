using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.MasterStyle
{
    /// <summary>
    /// View model of a setting window: the title-bar navigation (back, home, cancel, system and app
    /// settings, control center) and MaterialDesign dialogs shown in a DialogHost of its own.
    /// Back, home and cancel close the window without a positive result; the others open nothing
    /// unless a view model overrides them.
    /// </summary>
    public class WindowViewModelBase : WindowViewModelMainBase
    {
        public WindowViewModelBase()
        {
            GoBackCommand = new DelegateCommand(GoBack);
            GoHomepageCommand = new DelegateCommand(GoHomepage);
            CancelCommand = new DelegateCommand(Cancel);
            SystemSettingsCommand = new DelegateCommand(SystemSettings);
            AppSettingsCommand = new DelegateCommand(AppSettings);
            ControlCenterCommand = new DelegateCommand(ControlCenter);
        }

        public IDelegateCommand GoBackCommand { get; private set; }
        public IDelegateCommand GoHomepageCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SystemSettingsCommand { get; private set; }
        public IDelegateCommand AppSettingsCommand { get; private set; }
        public IDelegateCommand ControlCenterCommand { get; private set; }

        public virtual void GoBack()
        {
            RaiseCloseRequest(false);
        }

        public virtual void GoHomepage()
        {
            RaiseCloseRequest(false);
        }

        protected virtual void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public virtual void SystemSettings()
        {
        }

        public virtual void AppSettings()
        {
        }

        public virtual void ControlCenter()
        {
        }

        /// <summary>
        /// Shows the dialog in a DialogHost of this window and returns the value it closed with.
        /// </summary>
        public async Task<object> ShowMaterialDialog(MaterialDialogViewModelBase viewModel)
        {
            string identifier = await GetDialogHostIdentifier();
            viewModel.DialogIdentifier = identifier;
            try
            {
                return await PrinoToMessageDialog.Show(viewModel, identifier);
            }
            finally
            {
                RemoveDialogHost(identifier);
            }
        }
    }
}
