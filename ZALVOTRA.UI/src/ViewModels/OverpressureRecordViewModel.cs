/*
 * Lists the modules that have overpressure records and opens a record screen for the chosen one.
 * The module list is read once in the constructor. Each selection builds a new
 * ModuleOverpressureRecordViewModel, which reads that module's records itself.
 */
using Nng;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 超压记录: the modules that keep overpressure records; choosing one shows its records.
    /// </summary>
    public class OverpressureRecordViewModel : WindowViewModelBase
    {
        private List<NngOverPressureModule> _modules = new List<NngOverPressureModule>();
        public List<NngOverPressureModule> Modules
        {
            get { return _modules; }
            set { SetPropertyValue(ref _modules, value); }
        }

        public IDelegateCommand SelectModuleCommand { get; }

        public OverpressureRecordViewModel()
        {
            SelectModuleCommand = new DelegateCommand<NngOverPressureModule>(SelectModule);
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetOverPressureModuleList).GetNngModel<NngOverPressureModuleList>();
            // Without an OK reply the module list stays empty.
            if (reply != null && reply.IsOK)
            {
                Modules = reply.Modules;
            }
        }

        private void SelectModule(NngOverPressureModule module)
        {
            // A new view model is built for every selection, so the records are read again each
            // time the window opens.
            _uiVisualizer.ShowDialog("ModuleOverpressureRecordWindow", new ModuleOverpressureRecordViewModel(module));
        }
    }
}
