/*
 * Loads the atmosphere configuration text from the service when the view model is created. It
 * offers a command that opens the atmospheric pressure dialog, then reloads the text, so the
 * screen shows the service's value after the dialog.
 */
using Nng;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 高级配置: the atmosphere setting as the service reports it, and the screen that changes it.
    /// </summary>
    public class AdvancedConfigurationViewModel : WindowViewModelBase
    {
        private string _atmConfig;
        public string ATMConfig
        {
            get { return _atmConfig; }
            set { SetPropertyValue(ref _atmConfig, value); }
        }

        public IDelegateCommand OpenAtmosphericPressureCommand { get; }

        public AdvancedConfigurationViewModel()
        {
            OpenAtmosphericPressureCommand = new DelegateCommand(OpenAtmosphericPressure);
            Refresh();
        }

        private void Refresh()
        {
            // When the reply yields no model, the null-conditional sets ATMConfig to null instead
            // of throwing.
            ATMConfig = NngClient.Entity.ReqSendAndyRecv(MethodName.GetAdvancedConfig).GetNngModel<NngAdvancedConfig>()?.ATMConfig;
        }

        private void OpenAtmosphericPressure()
        {
            _uiVisualizer.ShowDialog("AtmosphericPressureConfigurationWindow", new AtmosphericPressureConfigurationViewModel());
            // The reload runs only after ShowDialog returns, so the text reflects the service's
            // state after the dialog.
            Refresh();
        }
    }
}
