using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace Nng
{
    /// <summary>
    /// Pressure unit requests to the service.
    /// </summary>
    public static class NngModule
    {
        /// <summary>
        /// The pressure units of the module, or every pressure unit when moduleId is empty.
        /// </summary>
        public static NngUnits GetPressureUnits(string moduleId)
        {
            if (string.IsNullOrEmpty(moduleId))
            {
                return NngClient.Entity.ReqSendAndyRecv(MethodName.GetPUnits).GetNngModel<NngUnits>();
            }
            var para = new NngSetUpParameters();
            para.Parameters.Add("Id", moduleId);
            return NngClient.Entity.ReqSendAndyRecv(MethodName.GetPUnitsByModuleId, para).GetNngModel<NngUnits>();
        }

        /// <summary>
        /// Converts RefUnit's value into each of Units; the request is replaced by the service's
        /// answer, whose Units carry the converted values. A failed conversion leaves no units.
        /// </summary>
        public static void GetNngPUnitConverters(ref NngPUnitConverter converter)
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.PUnitsConverter, converter).GetNngModel<NngPUnitConverter>();
            if (reply != null && reply.IsOK && reply.Units != null)
            {
                converter = reply;
            }
            else
            {
                converter.Units = new List<NngConvertPUnitInfo>();
            }
        }
    }
}
