/*
 * Reply carrying one module's over-pressure events. Each event holds a numeric value plus a date
 * and a time that arrive already formatted as text.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// 一个模块的过压记录（kPa，日期与时间按个性化设置的格式）。
    /// </summary>
    public class NngOverPressureRecordList : NngReplyMsg
    {
        public List<NngOverPressureRecord> Records { get; set; } = new List<NngOverPressureRecord>();
    }

    public class NngOverPressureRecord
    {
        public double Value_kPa { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
    }
}
