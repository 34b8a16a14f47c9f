using PrinoTo.Configuration;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 系统设置: the channel cards it was opened with and the setting screens it opens by name.
    /// </summary>
    public class SystemSettingViewModel : WindowViewModelBase
    {
        private readonly Func<List<ModuleInfo>> _getModuleInfos;

        private List<ModuleInfo> _modules;
        public List<ModuleInfo> Modules
        {
            get { return _modules; }
            set { SetPropertyValue(ref _modules, value); }
        }

        public IDelegateCommand OpenCommand { get; }

        public SystemSettingViewModel(List<ModuleInfo> modules, bool isInitialize, Func<List<ModuleInfo>> getModuleInfos)
        {
            Modules = modules;
            _getModuleInfos = getModuleInfos;
            OpenCommand = new DelegateCommand<string>(Open);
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
                case "MaintenanceWindow": viewModel = new MaintenanceViewModel(false); break;
                case "SysCalibrationWindow": viewModel = new SysCalibrationViewModel(false); break;
                case "RestoreFactorySetUpWindow": viewModel = new RestoreFactorySetUpViewModel(PasswordRole.User); break;
                default: return;
            }
            _uiVisualizer.ShowDialog(windowKey, viewModel);
        }
    }
}
