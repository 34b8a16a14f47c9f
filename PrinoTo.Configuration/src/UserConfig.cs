using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// 用户配置 (Configs\UserConfig.xml): what the user chose on this instrument. Save writes it back.
    /// </summary>
    public class UserConfig
    {
        private const string FileName = "UserConfig.xml";

        private static UserConfig _instance;
        public static UserConfig Instance => _instance ?? (_instance = ConfigFile.Load<UserConfig>(FileName) ?? new UserConfig());

        public void Save()
        {
            ConfigFile.Save(FileName, this);
        }

        public ThemeType Theme { get; set; } = ThemeType.Dark;

        /// <summary>
        /// 界面语言 culture name, e.g. "en-US"
        /// </summary>
        public string CurrentCulture { get; set; } = "en-US";

        /// <summary>
        /// 用户添加的语言
        /// </summary>
        public List<ExCultureInfo> ExCultureInfos { get; set; } = new List<ExCultureInfo>();

        public ExHandWriteCultureInfo HandWriteLanguageSelect { get; set; }

        /// <summary>
        /// 屏保时间（分钟）
        /// </summary>
        public int ScreenSaverOnTime { get; set; } = 5;

        public int ScreenBrightness { get; set; } = 100;

        public string DateFormat { get; set; } = "yyyy-MM-dd";

        public string TimeSFormat { get; set; } = "HH:mm:ss";

        public bool IsEnableButtonTone { get; set; } = true;

        public bool IsEnablePromptTone { get; set; } = true;

        public bool IsEnableOverRangeAlarmTone { get; set; } = true;

        /// <summary>
        /// 是否在充电页面
        /// </summary>
        public bool IsInChargePage { get; set; }

        public BroadcastMode WLANBroadcastingMode { get; set; } = BroadcastMode.Auto;

        public int ZigBeePanId { get; set; }

        public int ZigBeeChannelId { get; set; }

        /// <summary>
        /// 压力单位换算：-1 until a reference unit is chosen.
        /// </summary>
        public int BaseUnitId { get; set; } = -1;

        public double ConvertPressureFactor { get; set; } = 1;

        public int PressureUnitDecimal { get; set; } = 5;

        public List<NngUnit> PressureUnitConvertInfos { get; set; } = new List<NngUnit>();
    }
}
