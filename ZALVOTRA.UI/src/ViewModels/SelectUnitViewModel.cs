using Nng;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 选择单位: the units the service offers (of the module when an Id is given); picking one closes
    /// the screen with true and leaves it in SelectUnit / SelectUnitID.
    /// </summary>
    public class SelectUnitViewModel : WindowViewModelBase
    {
        private List<NngUnit> _units = new List<NngUnit>();
        public List<NngUnit> Units
        {
            get { return _units; }
            private set { SetPropertyValue(ref _units, value); }
        }

        public string SelectUnit { get; private set; }
        public int SelectUnitID { get; private set; }

        /// <summary>
        /// Whether the custom unit button is offered (pressure units only).
        /// </summary>
        public bool IsShowCustomUnitButton { get; set; }

        public IDelegateCommand SelectUnitCommand { get; }

        /// <summary>
        /// Opens 自定义压力单位; the units are read again when it closes (a custom unit may be renamed).
        /// </summary>
        public IDelegateCommand CustomUnitCommand { get; }

        public SelectUnitViewModel(string currentUnit, string moduleId, MethodName unitRequest, int unitId)
        {
            SelectUnit = currentUnit;
            SelectUnitID = unitId;
            SelectUnitCommand = new DelegateCommand<NngUnit>(Select);

            var para = new NngSetUpParameters();
            if (!string.IsNullOrEmpty(moduleId))
            {
                para.Parameters.Add("Id", moduleId);
            }
            LoadUnits(unitRequest, para);
            CustomUnitCommand = new DelegateCommand(() =>
            {
                _uiVisualizer.ShowDialog("CustomUnitSettingWindow", new CustomUnitSettingViewModel());
                LoadUnits(unitRequest, para);
            });
        }

        private void LoadUnits(MethodName unitRequest, NngSetUpParameters para)
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(unitRequest, para).GetNngModel<NngUnits>();
            if (reply != null && reply.IsOK)
            {
                Units = reply.Units;
            }
        }

        private void Select(NngUnit unit)
        {
            SelectUnit = unit.Name;
            SelectUnitID = unit.Id;
            RaiseCloseRequest(true);
        }
    }
}
