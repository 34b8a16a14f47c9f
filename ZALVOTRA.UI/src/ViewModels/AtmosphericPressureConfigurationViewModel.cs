/*
 * Loads the atmospheric pressure choices once, at construction, and preselects the one the service
 * marks as checked. Save sends the selected entry back, then either closes with true or shows a
 * localized failure dialog and stays open.
 */
using Nng;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 大气压设置: the choices the service lists (a module that measures the atmosphere, a fixed value
    /// in kPa, the standard atmosphere); Save sends the chosen one as listed, with its edited value.
    /// </summary>
    public class AtmosphericPressureConfigurationViewModel : WindowViewModelBase
    {
        public List<NngATMSetting> Settings { get; } = new List<NngATMSetting>();

        private NngATMSetting _selectedSetting;
        public NngATMSetting SelectedSetting
        {
            get { return _selectedSetting; }
            set { SetPropertyValue(ref _selectedSetting, value); }
        }

        public AtmosphericPressureConfigurationViewModel()
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetATMSettingList).GetNngModel<NngATMSettingList>();
            // If the reply is null or refused, Settings stays an empty list, nothing is selected
            // and Save does nothing.
            if (reply != null && reply.IsOK)
            {
                Settings = reply.List;
                // If no entry is marked Checked, SelectedSetting stays null.
                SelectedSetting = Settings.FirstOrDefault(o => o.Checked);
            }
        }

        public override async void Save()
        {
            if (SelectedSetting == null)
                return;
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.SetATMSetting, SelectedSetting).GetNngModel<NngReplyMsg>();
            if (reply != null && reply.IsOK)
            {
                RaiseCloseRequest(true);
                return;
            }
            var rd = LanguageHelper.LanguageResource;
            await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string> { rd["Save"], rd["Failed"] }), rd["Tip"]);
        }
    }
}
