/*
 * Reply message with the date format, date separator and time format, each as a string.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngDateTimeFormat : NngReplyMsg
    {
        public string DateFormat { set; get; }
        public string DateSeparator { set; get; }
        public string TimeFormat { set; get; }
    }
}
