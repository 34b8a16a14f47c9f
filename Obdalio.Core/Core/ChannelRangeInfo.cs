namespace Obdalio.Core
{
    /// <summary>
    /// One range of a ChannelInfo: lower and upper range value in the unit UnitId, and its accuracy text.
    /// </summary>
    public class ChannelRangeInfo
    {
        public int Index { get; set; }
        public double Lrv { get; set; }
        public double Urv { get; set; }
        public string UnitText { get; set; }
        public int UnitId { get; set; }
        public string Accuracy { get; set; }
    }
}
