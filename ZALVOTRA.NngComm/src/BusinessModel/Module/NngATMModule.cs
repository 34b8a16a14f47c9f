/*
 * Data shapes for ATM settings: a single kPa reading, and a reply list of per-channel setting
 * entries that also carries the IsOK and Msg status from NngReplyMsg.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngATMData
    {
        public double ATM_kPa { get; set; }
    }
    public class NngATMSettingList : NngReplyMsg
    {
        /// <summary>
        /// Starts as an empty list, so a reply built with new() can be iterated without a null
        /// check.
        /// </summary>
        public List<NngATMSetting> List { get; set; } = new List<NngATMSetting>();
    }
    public class NngATMSetting
    {
        public NngATMSettingType SettingType { set; get; }
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public double FixedValue { get; set; }
        public string FixedValueUnit { get; set; }
        public bool Checked { get; set; }
        public string Range { get; set; }
        public string ModuleSN { set; get; }
        public bool IsOnline { set; get; }


    }
}
