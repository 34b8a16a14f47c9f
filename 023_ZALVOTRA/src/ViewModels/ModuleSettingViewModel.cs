using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 模块设置 of one channel card (a copy of it): its title and the setting screens of the card
    /// (tare, stability, extend info, head-height correction, virtual channel calculation).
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
                case "CalculateTypeWindow": viewModel = new CalculateTypeViewModel(Module.Id); break;
                case "AltitudeDiffCorrWindow":
                    // The screen edits a copy of the correction; a confirmed one replaces the card's.
                    var altitudeDiffCorr = new AltitudeDiffCorrViewModel(Module);
                    if (_uiVisualizer.ShowDialog(windowKey, altitudeDiffCorr) == true)
                    {
                        Module.HeadHeightCorrection = altitudeDiffCorr.HeadHeightCorrection;
                    }
                    return;
                default: return;
            }
            _uiVisualizer.ShowDialog(windowKey, viewModel);
        }
    }
}
