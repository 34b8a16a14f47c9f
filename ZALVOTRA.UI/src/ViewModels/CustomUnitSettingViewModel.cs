/*
 * Edits the service's custom pressure units. The constructor reads the built-in units once, then
 * reads the custom list through Refresh. Save sends the selected custom unit. When the service
 * accepts it, Save calls Refresh so the list and selection show what the service stored; otherwise
 * it shows an error dialog.
 */
using Nng;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 自定义压力单位: the service's custom units (added units) and the built-in units they refer to
    /// (origin units). Save sends the chosen custom unit with its name, origin unit and factors.
    /// </summary>
    public class CustomUnitSettingViewModel : WindowViewModelBase
    {
        public List<NngUnit> OriginUnits { get; }

        private List<NngCustomPressureUnit> _customUnits = new List<NngCustomPressureUnit>();
        public List<NngCustomPressureUnit> CustomUnits
        {
            get { return _customUnits; }
            set { SetPropertyValue(ref _customUnits, value); }
        }

        private NngCustomPressureUnit _selectedUnit;
        public NngCustomPressureUnit SelectedUnit
        {
            get { return _selectedUnit; }
            set { SetPropertyValue(ref _selectedUnit, value); }
        }

        public CustomUnitSettingViewModel()
        {
            // Units marked as customized are left out, so only built-in units are offered as
            // origins. A null reply gives an empty list.
            OriginUnits = NngClient.Entity.ReqSendAndyRecv(MethodName.GetPUnits).GetNngModel<NngUnits>()?.Units.Where(o => !o.IsCustomized).ToList() ?? new List<NngUnit>();
            Refresh();
        }

        private void Refresh()
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetCustomPressurUnitList).GetNngModel<NngCustomPressureUnitList>();
            // On a failed read, the previous list and selection stay as they are.
            if (reply != null && reply.IsOK)
            {
                CustomUnits = reply.List;
                // Keeps the same unit selected by Id across a refresh. On the first call nothing
                // is selected yet, so the first unit is taken; the first unit is also taken when
                // the Id is gone, and the result is null for an empty list.
                SelectedUnit = CustomUnits.FirstOrDefault(o => o.Id == SelectedUnit?.Id) ?? CustomUnits.FirstOrDefault();
            }
        }

        public override async void Save()
        {
            // There is nothing to send when the list is empty or nothing is selected.
            if (SelectedUnit == null)
                return;
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.SetCustomPressurUnit, SelectedUnit).GetNngModel<NngReplyMsg>();
            if (reply != null && reply.IsOK)
            {
                Refresh();
                return;
            }
            var rd = LanguageHelper.LanguageResource;
            // The service's own message is shown when it sent one; a null reply falls back to the
            // Tip text.
            await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string> { rd["Save"], rd["Failed"] }), reply?.Msg ?? rd["Tip"]);
        }
    }
}
