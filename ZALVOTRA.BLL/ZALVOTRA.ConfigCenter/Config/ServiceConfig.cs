/*
 * Stores where the atmosphere value comes from and its values, the power-saving timers and the
 * unit display choices, and lists the atmosphere source modes.
 */
using System.Collections.Generic;
using Obdalio.Core;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 后台服务设置（User/Service）：大气压来源、低功耗时间、单位显示。
    /// </summary>
    public class ServiceConfig
    {
        public ATMSettingType ATMSettingMode { get; set; } = ATMSettingType.Standard;
        public string ATMModuleId { get; set; } = string.Empty;
        public string ATMModuleCh { get; set; } = string.Empty;
        public string ATMModuleRangeText { get; set; } = string.Empty;
        public string ATMModuleSN { get; set; } = string.Empty;
        public PressureUnit ATMModulePressureUnit { get; set; } = PressureUnit.kPa;
        /// <summary>
        /// Both atmosphere values default to 100 kPa.
        /// </summary>
        public double ATMModulePressure_KPa { get; set; } = 100;
        public double ATMFixedValue_kPa { get; set; } = 100;
        /// <summary>
        /// All three timers default to 0 seconds.
        /// </summary>
        public int AutoBacklightOffTimeSeconds { get; set; }
        public int AutoSleepTimeoutSeconds { get; set; }
        public int AutoPowerOffSeconds { get; set; }
        public bool IsPressureTypeDisplayFullName { get; set; }
        /// <summary>
        /// 可选压力单位的 Id；为空表示不限制。
        /// </summary>
        public List<string> PUnitConfig { get; set; } = new List<string>();
        public List<string> TUnitConfig { get; set; } = new List<string>();
    }

    public enum ATMSettingType
    {
        Standard,
        Fixed,
        Module,
        User,
        NotAdjustable,
        Barometer,
        /// <summary>
        /// An alias: BaroMeter and Barometer both equal 5, so either spelling parses to the same
        /// mode.
        /// </summary>
        BaroMeter = Barometer,
        /// <summary>
        /// Numbering continues from the alias, so Custom is 6.
        /// </summary>
        Custom,
    }
}
