namespace PrinoTo.Configuration
{
    /// <summary>
    /// 界面语言：one entry of SystemConfig.Cultures (by SystemCode) or a user-added language in
    /// UserConfig.ExCultureInfos (by CustomCode), with the font and font-size dictionaries it uses.
    /// </summary>
    public class ExCultureInfo
    {
        public string SystemCode { get; set; }
        public string CustomCode { get; set; }
        public string Name { get; set; }
        public string FontCode { get; set; }
        public string FontSize { get; set; }
    }
}
