/*
 * A time of day as hour, minute and second integers, with no range validation.
 */
namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSystemTime
    {
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int Second { get; set; }
    }
}
