/*
 * Loads the pressure or temperature unit list from the service when built, lets the view tick
 * entries through their IsConfig flag, and on Save sends back only the ticked entries. The same
 * type value picks both the get and the set method, so an instance built for pressure units also
 * saves pressure units.
 */
using Nng;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 单位设置: which pressure or temperature units the unit selection offers (IsConfig); Save sends
    /// the ticked ones.
    /// </summary>
    public class UnitSettingViewModel : WindowViewModelBase
    {
        private readonly UnitSettingType _type;

        public List<NngUnit> Units { get; } = new List<NngUnit>();

        public UnitSettingViewModel(UnitSettingType type)
        {
            _type = type;
            // If the reply is null or not OK, Units stays the empty list created at its
            // declaration, so the view shows nothing to tick.
            var reply = NngClient.Entity.ReqSendAndyRecv(type == UnitSettingType.Pressure ? MethodName.GetPUnits : MethodName.GetTUnits).GetNngModel<NngUnits>();
            if (reply != null && reply.IsOK)
            {
                Units = reply.Units;
            }
        }

        public override async void Save()
        {
            var units = new NngUnits { Units = Units.Where(o => o.IsConfig).ToList() };
            var reply = NngClient.Entity.ReqSendAndyRecv(_type == UnitSettingType.Pressure ? MethodName.SetPUnitConfig : MethodName.SetTUnitConfig, units).GetNngModel<NngReplyMsg>();
            if (reply != null && reply.IsOK)
            {
                RaiseCloseRequest(true);
                return;
            }
            // On a failed or missing reply the window stays open and an error built from the Save
            // and Failed texts is shown.
            var rd = LanguageHelper.LanguageResource;
            await PrinoToMessageDialog.ShowDialogError(this, CombineMultiLanguage(new List<string> { rd["Save"], rd["Failed"] }), rd["Tip"]);
        }
    }
}
