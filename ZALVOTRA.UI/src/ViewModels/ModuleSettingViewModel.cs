using Nng;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 模块设置 of one channel card (a copy of it): its title and the setting screens of the card
    /// (tare, stability, extend info, head-height correction, virtual channel calculation). When
    /// connected, the copy takes the module's channel and its tare, stability and height correction
    /// settings from the service; Save closes with true, and the caller sends the settings edited
    /// here (EditedSettings).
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

        public List<NngModuleSettingType> EditedSettings { get; } = new List<NngModuleSettingType>();

        public ModuleSettingViewModel(ModuleInfo module, bool isInitialize)
        {
            Module = module;
            OpenCommand = new DelegateCommand<string>(Open);
            RefreshItemTextShow();
            if (isInitialize)
            {
                var para = new NngSetUpParameters();
                para.Parameters.Add("Id", module.Id);
                var info = NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleByModuleId, para).GetNngModel<NngModuleInfo>();
                if (info != null && info.IsOK)
                {
                    var parameters = info.Channel.ModuleParameters;
                    Module.Channel = info.Channel;
                    // Tare and stability texts in the forms PeelViewModel and SendModuleSettingInfo parse: "5 kPa", "10 s".
                    Module.Tare._PeelUnit = parameters.Tare.TareUnitName;
                    Module.Tare.PeelValue = parameters.Tare.TareValue + " " + parameters.Tare.TareUnitName;
                    Module.StabilityJudgment.CurrentStabilitySetting = parameters.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.FluctuationValue;
                    Module.StabilityJudgment.StabilityValueInPercent = parameters.Stability.StabilityValueInPercent;
                    Module.StabilityJudgment.StabilityValue = parameters.Stability.StabilityValue;
                    Module.StabilityJudgment.StabilityTime = parameters.Stability.StabilityTime + " s";
                    Module.HeadHeightCorrection.Fill(parameters.HeightCorrection);
                }
            }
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
            var setting = NngModuleSettingType.None;
            switch (windowKey)
            {
                case "PeelWindow": viewModel = new PeelViewModel(Module.Tare); setting = NngModuleSettingType.Tare; break;
                case "StabilityJudgmentWindow": viewModel = Module.StabilityJudgment; setting = NngModuleSettingType.Stability; break;
                case "SelectExtendInfoWindow": viewModel = new SelectExtendInfoViewModel(Module); break;
                case "CalculateTypeWindow": viewModel = new CalculateTypeViewModel(Module.Id); break;
                case "AltitudeDiffCorrWindow":
                    // The screen edits a copy of the correction; a confirmed one replaces the card's.
                    var altitudeDiffCorr = new AltitudeDiffCorrViewModel(Module);
                    if (_uiVisualizer.ShowDialog(windowKey, altitudeDiffCorr) == true)
                    {
                        Module.HeadHeightCorrection = altitudeDiffCorr.HeadHeightCorrection;
                        MarkEdited(NngModuleSettingType.HeightCorrection);
                    }
                    return;
                default: return;
            }
            _uiVisualizer.ShowDialog(windowKey, viewModel);
            // The extend info screen sends its own choice.
            if (setting != NngModuleSettingType.None)
                MarkEdited(setting);
        }

        private void MarkEdited(NngModuleSettingType setting)
        {
            if (!EditedSettings.Contains(setting))
                EditedSettings.Add(setting);
        }

        public override void Save()
        {
            RaiseCloseRequest(true);
        }
    }
}
