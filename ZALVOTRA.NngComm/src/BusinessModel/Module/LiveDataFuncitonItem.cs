/*
 * One live-data function item: its range text and its lower and upper values.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class LiveDataFuncitonItem
    {
        public string RangeText { get; set; }
        public double LRV { get; set; }
        public double URV { get; set; }
    }
}
