namespace PrinoTo.Configuration
{
    /// <summary>
    /// 日期格式：one entry of SystemConfig.DateFormats, its three parts in display order, e.g.
    /// "yyyy", "MM", "dd"; Code is the format without separators ("yyyyMMdd"); IsCurrent marks the
    /// one in use.
    /// </summary>
    public class ExDateFormatInfo
    {
        public string First { get; set; }
        public string Second { get; set; }
        public string Third { get; set; }
        public string Code => First + Second + Third;
        public bool IsCurrent { get; set; }
    }
}
