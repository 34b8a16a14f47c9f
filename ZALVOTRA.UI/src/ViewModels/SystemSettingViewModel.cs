/*
 * Backs the system settings menu. The constructor takes the channel cards and, when asked to
 * initialize, reads the RS232 settings and the protocol list from the service. Open maps a window
 * key to a new view model and shows it modally. The save commands send RS232 or the chosen
 * protocol through SendSetting, which shows the outcome. The Ethernet and WLAN page view models
 * live as long as this one and are closed with it in OnClosed.
 */
using Nng;
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 系统设置: the channel cards it was opened with, the setting screens it opens by name, and its
    /// own pages: network (the two Ethernet adapters), WLAN, RS232 and the communication protocol.
    /// </summary>
    public class SystemSettingViewModel : WindowViewModelBase
    {
        /// <summary>
        /// May be null; RefreshShowContent then keeps the current cards.
        /// </summary>
        private readonly Func<List<ModuleInfo>> _getModuleInfos;

        private List<ModuleInfo> _modules;
        public List<ModuleInfo> Modules
        {
            get { return _modules; }
            set { SetPropertyValue(ref _modules, value); }
        }

        /// <summary>
        /// Created with this view model; OnClosed passes the close on to it.
        /// </summary>
        public EthernetListViewModel EthernetList { get; } = new EthernetListViewModel();

        public WifiManagerViewModel WifiManager { get; } = new WifiManagerViewModel();

        /// <summary>
        /// RS232 settings as read from the service; the page edits them and SaveRS232Command sends them.
        /// </summary>
        public NngRS232 RS232 { get; } = new NngRS232();

        /// <summary>
        /// Empty until the constructor reads the list. With no reply it stays empty, and
        /// SelectedProtocol is null.
        /// </summary>
        public List<NngProtocolInfo> Protocols { get; } = new List<NngProtocolInfo>();

        private NngProtocolInfo _selectedProtocol;
        public NngProtocolInfo SelectedProtocol
        {
            get { return _selectedProtocol; }
            set { SetPropertyValue(ref _selectedProtocol, value); }
        }

        public IDelegateCommand OpenCommand { get; }
        public IDelegateCommand OpenUnitSettingCommand { get; }
        public IDelegateCommand OpenModuleInfoCommand { get; }
        public IDelegateCommand SaveRS232Command { get; }
        public IDelegateCommand SetProtocolCommand { get; }

        public SystemSettingViewModel(List<ModuleInfo> modules, bool isInitialize, Func<List<ModuleInfo>> getModuleInfos)
        {
            Modules = modules;
            _getModuleInfos = getModuleInfos;
            OpenCommand = new DelegateCommand<string>(Open);
            // Each call builds a new UnitSettingViewModel for the given unit type.
            OpenUnitSettingCommand = new DelegateCommand<UnitSettingType>(type => _uiVisualizer.ShowDialog("UnitSettingWindow", new UnitSettingViewModel(type)));
            // The card itself is passed as the dialog's view model; no new view model is built.
            OpenModuleInfoCommand = new DelegateCommand<ModuleInfo>(module => _uiVisualizer.ShowDialog("ModuleInfoWindow", module));
            // Sends the same RS232 object the page edits, with whatever values it holds when the
            // command runs.
            SaveRS232Command = new DelegateCommand(() => SendSetting(MethodName.SetRS232, RS232));
            // Sends whichever protocol is selected at the time the command runs.
            SetProtocolCommand = new DelegateCommand(() => SendSetting(MethodName.SetProtocol, SelectedProtocol));
            // Without initialization nothing is read from the service: RS232 keeps its defaults
            // and Protocols stays empty.
            if (isInitialize)
            {
                // A null reply keeps the default RS232 object.
                RS232 = NngClient.Entity.ReqSendAndyRecv(MethodName.GetRS232).GetNngModel<NngRS232>() ?? RS232;
                Protocols = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProtocolList).GetNngModel<NngProtocolList>()?.ProtocolList ?? Protocols;
                // The protocol the service marks as selected becomes the current one;
                // SelectedProtocol is null when none is marked.
                SelectedProtocol = Protocols.FirstOrDefault(o => o.IsSelected);
            }
        }

        /// <summary>
        /// After a language change: the cards are fetched again (their texts are localized) when a
        /// source was given.
        /// </summary>
        public void RefreshShowContent()
        {
            if (_getModuleInfos != null)
            {
                Modules = _getModuleInfos();
            }
        }

        /// <summary>
        /// The network and WLAN pages follow the service's adapter events while the menu is open.
        /// </summary>
        public override void OnClosed(EventArgs e)
        {
            // The embedded pages get the same close so they stop following adapter events; the
            // base class then closes.
            EthernetList.OnClosed(e);
            WifiManager.OnClosed(e);
            base.OnClosed(e);
        }

        private void Open(string windowKey)
        {
            object viewModel;
            switch (windowKey)
            {
                case "LanguageWindow": viewModel = new LanguageViewModel(); break;
                case "HandWriteLanguageWindow": viewModel = new HandWriteLanguageViewModel(); break;
                case "SystemTimeSettingWindow": viewModel = new SystemTimeSettingViewModel(); break;
                case "BatteryManagementWindow": viewModel = new BatteryManagementViewModel(); break;
                case "BatteryParameterWindow": viewModel = new BatteryParameterViewModel(); break;
                case "PressureUnitConvertWindow": viewModel = new PressureUnitConvertViewModel(); break;
                case "WifiListWindow": viewModel = new WifiListViewModel(); break;
                case "FirmWareUpgradeWindow": viewModel = new FirmWareUpgradeViewModel(); break;
                // Maintenance and system calibration open with false, and restore factory settings
                // opens with the user role.
                case "MaintenanceWindow": viewModel = new MaintenanceViewModel(false); break;
                case "SysCalibrationWindow": viewModel = new SysCalibrationViewModel(false); break;
                case "RestoreFactorySetUpWindow": viewModel = new RestoreFactorySetUpViewModel(PasswordRole.User); break;
                case "VoiceWindow": viewModel = new VoiceViewModel(); break;
                case "AdvancedConfigurationWindow": viewModel = new AdvancedConfigurationViewModel(); break;
                case "CustomUnitSettingWindow": viewModel = new CustomUnitSettingViewModel(); break;
                case "BackupRestoreWindow": viewModel = new BackupRestoreViewModel(); break;
                case "AboutWindow": viewModel = new AboutViewModel(); break;
                // An unknown key opens nothing.
                default: return;
            }
            // The window is shown modally, and a new view model is built for every opening.
            _uiVisualizer.ShowDialog(windowKey, viewModel);
        }

        private async void SendSetting<T>(MethodName name, T setting)
        {
            // Any setting object can be sent, and only the generic NngReplyMsg is read back; a
            // null reply counts as failure.
            var reply = NngClient.Entity.ReqSendAndyRecv(name, setting).GetNngModel<NngReplyMsg>();
            var rd = LanguageHelper.LanguageResource;
            string text = CombineMultiLanguage(new List<string> { rd["Save"], reply != null && reply.IsOK ? rd["Succeed"] : rd["Failed"] });
            // Success shows an info dialog; failure shows an error dialog with the Tip text.
            await (reply != null && reply.IsOK ? PrinoToMessageDialog.ShowDialogInfo(this, text) : PrinoToMessageDialog.ShowDialogError(this, text, rd["Tip"]));
        }
    }
}
