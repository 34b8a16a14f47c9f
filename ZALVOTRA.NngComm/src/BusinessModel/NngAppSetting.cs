/*
 * Reply message listing time zones along with the code of the selected one; each entry holds three
 * optional strings.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel
{
    public class NngTimeZoneList : NngReplyMsg
    {
        public string SelectCode { get; set; }
        public List<NngTimeZone> TimeZoneList { get; set; } = new List<NngTimeZone>();
    }
    public class NngTimeZone
    {
        public string? Code { get; set; }
        public string? Key { get; set; }
        public string? UTC { get; set; }
    }
}
