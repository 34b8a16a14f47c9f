using System.Xml.Serialization;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// 系统配置 (Configs\SystemConfig.xml, read-only for the user): the board the program runs on,
    /// the languages, handwriting languages and date formats offered. A missing file gives the
    /// defaults below.
    /// </summary>
    public class SystemConfig
    {
        private const string FileName = "SystemConfig.xml";

        private static SystemConfig _instance;
        public static SystemConfig Instance => _instance ?? (_instance = ConfigFile.Load<SystemConfig>(FileName) ?? CreateDefault());

        /// <summary>
        /// 目标主机
        /// </summary>
        public static TargetHost TargetHost => Instance.Host;

        [XmlElement("TargetHost")]
        public TargetHost Host { get; set; } = TargetHost.UnKnown;

        public string DefaultCulture { get; set; } = "en-US";

        public List<ExCultureInfo> Cultures { get; set; } = new List<ExCultureInfo>();

        public List<ExHandWriteCultureInfo> HandWriteCultures { get; set; } = new List<ExHandWriteCultureInfo>();

        public List<ExSeparatorInfo> DateSeparators { get; set; } = new List<ExSeparatorInfo>();

        public List<ExDateFormatInfo> DateFormats { get; set; } = new List<ExDateFormatInfo>();

        /// <summary>
        /// Used when there is no SystemConfig.xml. (The lists start empty, because XmlSerializer adds
        /// a file's entries to a list that already holds some.)
        /// </summary>
        private static SystemConfig CreateDefault()
        {
            return new SystemConfig
            {
                // The font dictionaries' names must not end in the language's "xx.xaml": the UI
                // finds its language dictionary among the merged ones by that ending.
                Cultures = new List<ExCultureInfo>
                {
                    new ExCultureInfo { SystemCode = "en-US", Name = "English", FontCode = "font.en", FontSize = "fontsize.en" },
                    new ExCultureInfo { SystemCode = "zh-CN", Name = "简体中文", FontCode = "font.zh", FontSize = "fontsize.zh" },
                },
                HandWriteCultures = new List<ExHandWriteCultureInfo>
                {
                    new ExHandWriteCultureInfo { CultureCode = "en-US", CultureName = "English", IsEnable = true },
                    new ExHandWriteCultureInfo { CultureCode = "zh-CN", CultureName = "简体中文", IsEnable = true },
                },
                DateSeparators = new List<ExSeparatorInfo>
                {
                    new ExSeparatorInfo { Separator = "-", IsCurrent = true },
                    new ExSeparatorInfo { Separator = "/" },
                    new ExSeparatorInfo { Separator = "." },
                },
                DateFormats = new List<ExDateFormatInfo>
                {
                    new ExDateFormatInfo { First = "yyyy", Second = "MM", Third = "dd", IsCurrent = true },
                    new ExDateFormatInfo { First = "MM", Second = "dd", Third = "yyyy" },
                    new ExDateFormatInfo { First = "dd", Second = "MM", Third = "yyyy" },
                },
            };
        }
    }
}
