namespace ZALVOTRA.Models
{
    /// <summary>
    /// A range chosen on a channel card: the card's ModuleId and the functional item index (-1 is
    /// auto range).
    /// </summary>
    public class ModuleRangeInfo
    {
        public int ModuleId { get; set; }
        public int SelectIndex { get; set; }
    }
}
