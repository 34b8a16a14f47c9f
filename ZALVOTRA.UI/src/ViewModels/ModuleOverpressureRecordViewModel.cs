/*
 * Loads the overpressure records of the given module once, when the view model is constructed.
 */
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 模块超压记录: the overpressure records of one module.
    /// </summary>
    public class ModuleOverpressureRecordViewModel : WindowViewModelBase
    {
        public NngOverPressureModule Module { get; }

        public List<NngOverPressureRecord> Records { get; } = new List<NngOverPressureRecord>();

        public ModuleOverpressureRecordViewModel(NngOverPressureModule module)
        {
            Module = module;
            var para = new NngSetUpParameters();
            // The service looks the module up by the Id parameter.
            para.Parameters.Add("Id", module.Id);
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetOverPressureRecords, para).GetNngModel<NngOverPressureRecordList>();
            // On a null or failed reply, Records stays the empty list set by its initializer.
            if (reply != null && reply.IsOK)
            {
                Records = reply.Records;
            }
        }
    }
}
