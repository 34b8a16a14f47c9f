/*
 * Live-data view of a channel: its function items, the selected index and the UnionLRV/UnionURV
 * bounds.
 */
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class LiveDataChannelInfo
    {
        public int selectIndex { get; set; }
        public double UnionLRV { get; set; }
        public double UnionURV { get; set; }
        public List<LiveDataFuncitonItem> FunctionItems { get; set; } = new List<LiveDataFuncitonItem>();
    }
}
