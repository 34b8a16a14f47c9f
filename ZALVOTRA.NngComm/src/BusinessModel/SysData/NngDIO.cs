using ZALVOTRA.NngComm.CommMsg;
namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngDIO
    {
        /// <summary>
        /// 电源开关状态
        /// </summary>
        public bool IsPowerButtonOn { get; set; } = false;
        /// <summary>
        /// 是否使用电池电源供电
        /// </summary>
        public bool IsBatteryPowerSupply { get; set; } = false;
        /// <summary>
        /// 适配器是否在线
        /// </summary>
        public bool IsAdapterOnline { get; set; } = false;
        /// <summary>
        /// 统计充值次数
        /// </summary>
        public bool IsStatisticalCharge { get; set; } = false;
    }
}
