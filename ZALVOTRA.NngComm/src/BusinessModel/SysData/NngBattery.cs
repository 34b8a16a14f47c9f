/*
 * Reply message with a battery snapshot: temperature, current, voltage, capacities, charging
 * state, cycle count and several remaining-time figures.
 */
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngBattery : NngReplyMsg
    {
        /// <summary>
        /// Starts false, so a freshly created instance reports the battery as offline until filled
        /// in.
        /// </summary>
        public bool IsOnline { get; set; } = false;
        public float Temperature { get; set; }
        public int Current { set; get; }
        public int MilliVoltage { set; get; }
        public int RemainingCapacity { get; set; }
        /// <summary>
        /// The text fields sit beside their numeric counterparts, and nothing in this class keeps
        /// the two in step, so code that fills one must also fill the other.
        /// </summary>
        public string RemainingCapacityText { get; set; }
        public int FullCapacity { get; set; }
        public bool IsCharging { get; set; }
        public int ChargingCurrent { get; set; }
        public string ChargingCurrentText { get; set; }

        public int CycleCount { get; set; }
        public int RemainRunningTime { get; set; }
        public int RemainRunningAverageTime { get; set; }
        public int RemaiChargingTime { get; set; }
        public int RemaiChargingTime_0x05 { get; set; }
        public int AtRateTimeToEmpty { get; set; }
        public double AvailableRatio { get; set; }
        public string AvailablePercent { get; set; }

        public string TemperatureText { get; set; }
        public string FullCapacityText { get; set; }
        public string CurrentText { get; set; }
        public string VoltageText { get; set; }
    }
}
