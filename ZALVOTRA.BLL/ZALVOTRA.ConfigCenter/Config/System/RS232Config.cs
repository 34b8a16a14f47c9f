/*
 * The defaults give 9600 baud, 8 data bits, StopBits.One (1) and Parity.None (0).
 */
namespace ZALVOTRA.ConfigCenter.Config.System
{
    /// <summary>
    /// RS232 串口设置（User/System/RS232）；停止位与校验位按 System.IO.Ports 的枚举值保存。
    /// </summary>
    public class RS232Config
    {
        public int BaudRate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public int COMStopBits { get; set; } = 1;
        public int COMParity { get; set; } = 0;
    }
}
