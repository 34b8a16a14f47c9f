/*
 * Stability criterion of a module: a threshold given as an absolute value or as a percentage, with
 * a flag saying which applies.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngStability
    {
        public bool Enable { get; set; }
        public bool IsStabilityValueInPercent { get; set; }
        public double StabilityValue { get; set; }
        public double StabilityValueInPercent { get; set; }
        public string StabilityUnitName { get; set; }
        /// <summary>
        /// 秒。
        /// </summary>
        public double StabilityTime { get; set; }
    }
}
