namespace PrinoTo.Configuration
{
    /// <summary>
    /// 日期格式：one entry of SystemConfig.DateFormats; Code is the format without separators,
    /// e.g. "yyyyMMdd"; IsCurrent marks the one in use.
    /// </summary>
    public class ExDateFormatInfo
    {
        public string Code { get; set; }
        public bool IsCurrent { get; set; }
    }
}
