/*
 * A calendar date split into year, month and day integers, with no range validation.
 */
namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSystemDate
    {
        public int Year { get; set; }
        // 月份 一月为 1  以此类推
        public int Month { get; set; }
        public int Day { get; set; }
    }
}
