/*
 * Stores the user's display, sound and unit preferences, and ConfigFile writes these defaults when
 * the file is missing. LoadHTConfig hands TUnit to each temperature item together with its
 * resolution.
 */
using Newtonsoft.Json;
using Obdalio.Core;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 个性化设置（User/System/Personalization）：语言、日期时间格式、提示音、音量、亮度、温度与速率单位。
    /// </summary>
    public class PersonalizationConfig
    {
        public string Language { get; set; } = "en-US";
        public string DateFormat { get; set; } = "yyyy-MM-dd";
        public string TimeFormat { get; set; } = "HH:mm:ss";
        public string DateSeparator { get; set; } = "-";
        public bool EnableTouchTone { get; set; } = true;
        public bool EnablePromptTone { get; set; } = true;
        public bool EnableOverRangeAlarmTone { get; set; } = true;
        public int VolumeValue { get; set; } = 50;
        public int BrightValue { get; set; } = 80;
        public TemperatureUnit TUnit { get; set; } = TemperatureUnit.C;
        public RateUnit RUnit { get; set; } = RateUnit._1_s;
    }
}
