// Stand-in for Obdalio.Platform.Aaeon (the instrument board's backlight, battery, DIO lines and power
// button, power timers). This machine has no such board: only the backlight level is kept in memory, the battery
// reports "not present", the adapter reports "online", the timers never run, and the board events are never raised.
using System;

namespace Obdalio.Platform.Aaeon
{
    public enum DIOLevel
    {
        Low = 0,
        High = 1,
        LOW = Low,
        HIGH = High,
    }

    public static class DIO
    {
        public static bool SetLevel(int index, DIOLevel level) => true;
    }

    public static class DIOs_T4P
    {
        public static event Action PowerOn;
        public static event Action PowerOff;
        public static event Action<bool> OnAdapterStatusChanged;

        public static bool IsPowerButtonOn { get; private set; } = true;
        public static bool IsAdapterOnline { get; private set; } = true;
        public static bool IsBatteryPowerSupply { get; private set; }

        public static void OpenBatteryPowerSupply() => IsBatteryPowerSupply = true;
        public static void CloseBatteryPowerSupply() => IsBatteryPowerSupply = false;

        public static void StartRunning() { }
        public static void StopRunning() { }
    }

    public static class Backlight
    {
        private static int Brightness = 100;

        public static bool GetBrightness(out int percent)
        {
            percent = Brightness;
            return true;
        }

        public static bool SetBrightness(int percent)
        {
            Brightness = percent;
            return true;
        }

        public static bool SetBrightnessByPercent(int percent) => SetBrightness(percent);
    }

    public static class BatteryManager
    {
        public static event Action<bool> OnBatteryOnlineStatusChanged;

        public static bool IsOnline => false;
        public static bool IsCharging => false;
        public static float Temperature => 0;
        public static int Current => 0;
        public static int MilliVoltage => 0;
        public static int RemainingCapacity => 0;
        public static int FullCapacity => 0;
        public static int ChargingCurrent => 0;
        public static int CycleCount => 0;
        public static int RemainRunningTime => 0;
        public static int RemainRunningAverageTime => 0;
        public static int AtRateTimeToEmpty => 0;
        public static int RemaiChargingTime => 0;
        public static int RemaiChargingTime_0x05 => 0;

        public static void StartRunning() { }
        public static void StopRunning() { }
    }
}

namespace Obdalio.Platform.Aaeon.Power
{
    /// <summary>
    /// Stand-in for the board's power timers (backlight off, sleep, power off): never enters those states.
    /// </summary>
    public class PowerManager
    {
        public static PowerManager Instance { get; } = new PowerManager();

        public void Start() { }
        public void Stop() { }

        public void SetPowerManagerInfoSeconds(int backlightOffSeconds, int sleepSeconds, int powerOffSeconds) { }

        public void GetPowerManagerInfoState(out bool isInBacklightOffState, out bool isInAutoSleepState, out bool isInAutoPowerOffState)
        {
            isInBacklightOffState = false;
            isInAutoSleepState = false;
            isInAutoPowerOffState = false;
        }

        public void SetIsBackgroudTaskRunning(bool running) { }

        public void StopAutoPowerOff() { }
    }
}
