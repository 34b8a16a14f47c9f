using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 模块设置 of one channel card (a copy of it): its title and the setting screens of the card
    /// (tare, stability, extend info).
    /// </summary>
    public class ModuleSettingViewModel : WindowViewModelBase
    {
        public ModuleInfo Module { get; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value); }
        }

        public IDelegateCommand OpenCommand { get; }

        public ModuleSettingViewModel(ModuleInfo module, bool isInitialize)
        {
            Module = module;
            OpenCommand = new DelegateCommand<string>(Open);
            RefreshItemTextShow();
        }

        /// <summary>
        /// Localized texts again after a language change.
        /// </summary>
        public void RefreshItemTextShow()
        {
            var rd = LanguageHelper.LanguageResource;
            Title = CombineMultiLanguage(new List<string> { Module.ChannelName, rd["ModuleSetting"] });
        }

        private void Open(string windowKey)
        {
            object viewModel;
            switch (windowKey)
            {
                case "PeelWindow": viewModel = new PeelViewModel(Module.Tare); break;
                case "StabilityJudgmentWindow": viewModel = Module.StabilityJudgment; break;
                case "SelectExtendInfoWindow": viewModel = new SelectExtendInfoViewModel(Module); break;
                default: return;
            }
            _uiVisualizer.ShowDialog(windowKey, viewModel);
        }
    }
}
