/*
 * Low-power timeouts in seconds for backlight off, sleep and power off, held in two reply classes
 * that share the same three properties, plus a plain class of three flags saying which of those
 * states is active.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    /// <summary>
    /// Each timeout starts at -1 rather than 0, so an instance that was never filled in can be told
    /// apart from a zero-second setting.
    /// </summary>
    public class NngLowPower : CommMsg.NngReplyMsg
    {
        /// <summary>
        /// 背光关闭
        /// </summary>
        public int AutoBacklightOffTimeSeconds { get; set; } = -1;

        /// <summary>
        /// 睡眠进入
        /// </summary>
        public int AutoSleepTimeoutSeconds { get; set; } = -1;

        /// <summary>
        /// 自动关机
        /// </summary>
        public int AutoPowerOffSeconds { get; set; } = -1;

    }/// <summary>
     /// 低功耗自动秒
     /// </summary>
    public class NngLowPowerAutoSeconds : NngReplyMsg
    {
        /// <summary>
        /// 背光关闭
        /// </summary>
        public int AutoBacklightOffTimeSeconds { get; set; } = -1;

        /// <summary>
        /// 睡眠进入
        /// </summary>
        public int AutoSleepTimeoutSeconds { get; set; } = -1;

        /// <summary>
        /// 自动关机
        /// </summary>
        public int AutoPowerOffSeconds { get; set; } = -1;

    }

    public class NngPower
    {
        public bool IsInBacklightOffState { get; set; } = false;
        public bool IsInAutoSleepState { get; set; } = false;
        public bool IsInAutoPowerOffState { get; set; } = false;
    }
}
