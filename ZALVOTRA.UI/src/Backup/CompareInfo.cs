/*
 * Two comparers for sorting: one orders ExtendInfo items by ascending SortIndex, the other orders
 * strings with string.CompareTo.
 */
using ZALVOTRA.Models;
using System.Collections.Generic;

namespace ZALVOTRA.Backup
{
    public class ExtendInfoCompare : IComparer<ExtendInfo>
    {
        public int Compare(ExtendInfo info1, ExtendInfo info2)
        {
            return info1.SortIndex.CompareTo(info2.SortIndex);
        }
    }

    public class ChannelInfoCompare : IComparer<string>
    {
        public int Compare(string info1, string info2)
        {
            return info1.CompareTo(info2);
        }
    }
}
