/*
 * Serial port settings; the port name defaults to an empty string, and stop bits and parity are
 * plain ints rather than enum types, so any value fits.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngRS232
    {
        public string PortName { get; set; } = string.Empty;            //串口号
        public int BaudRate { get; set; }		            //波特率
        public int DataBits { get; set; }                 //数据位
        public int COMStopBits { get; set; }              //停止位
        public int COMParity { get; set; }                //校验位
    }
}
