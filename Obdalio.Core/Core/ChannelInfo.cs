namespace Obdalio.Core
{
    /// <summary>
    /// One online channel as the backend describes it (remote command GetOLChannel_ChannelInfo):
    /// channel number, SN, version, id and its ranges.
    /// </summary>
    public class ChannelInfo
    {
        public string ChannelNumber { get; set; }
        public string SN { get; set; }
        public string Version { get; set; }
        public string ID { get; set; }
        public int RangeCount { get; set; }
        public List<ChannelRangeInfo> RangeInfos { get; set; } = new List<ChannelRangeInfo>();
    }
}
