namespace PrinoTo.Configuration
{
    /// <summary>
    /// 手写输入语言：one entry of SystemConfig.HandWriteCultures, and the user's choice in
    /// UserConfig.HandWriteLanguageSelect.
    /// </summary>
    public class ExHandWriteCultureInfo
    {
        public string CultureCode { get; set; }
        public string CultureName { get; set; }
        public bool IsEnable { get; set; }
        /// <summary>
        /// Only available cultures are offered for selection.
        /// </summary>
        public bool IsAvailable { get; set; } = true;
    }
}
