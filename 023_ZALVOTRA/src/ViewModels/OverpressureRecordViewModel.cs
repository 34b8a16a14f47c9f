using Nng;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 超压记录: the modules that keep overpressure records, and the records of the chosen one.
    /// </summary>
    public class OverpressureRecordViewModel : WindowViewModelBase
    {
        private List<NngOverPressureModule> _modules = new List<NngOverPressureModule>();
        public List<NngOverPressureModule> Modules
        {
            get { return _modules; }
            set { SetPropertyValue(ref _modules, value); }
        }

        private List<NngOverPressureRecord> _records = new List<NngOverPressureRecord>();
        public List<NngOverPressureRecord> Records
        {
            get { return _records; }
            set { SetPropertyValue(ref _records, value); }
        }

        public IDelegateCommand SelectModuleCommand { get; }

        public OverpressureRecordViewModel()
        {
            SelectModuleCommand = new DelegateCommand<NngOverPressureModule>(SelectModule);
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetOverPressureModuleList).GetNngModel<NngOverPressureModuleList>();
            if (reply != null && reply.IsOK)
            {
                Modules = reply.Modules;
            }
        }

        private void SelectModule(NngOverPressureModule module)
        {
            var para = new NngSetUpParameters();
            para.Parameters.Add("Id", module.Id);
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetOverPressureRecords, para).GetNngModel<NngOverPressureRecordList>();
            Records = reply != null && reply.IsOK ? reply.Records : new List<NngOverPressureRecord>();
        }
    }
}
