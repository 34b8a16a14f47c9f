// Stand-in for the rest of the Windows OS layer the backend calls: buzzer (prompt and over-range alarm
// switches, prompts counted), system volume (kept in memory),
// the local clock (SetLocalTime reports success but does not change this machine's clock),
// USB storage events (never raised), the monitor count, the serial port list (the port named by the
// ZALVOTRA_RS232_PORT setting, e.g. a socat pseudo-terminal, else this machine's ports; named as Windows
// lists them: "<name> (<port>)"), and the IPC-machine check.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Obdalio.OS
{
    public static class Helper
    {
        public static bool IsIPCMachine => false;
    }

    /// <summary>
    /// The board buzzer: this machine has none, so only the switches and the alarm state are kept.
    /// </summary>
    public static class SoundManager
    {
        public static bool PromptSoundEnable { get; set; }
        public static bool OverRangeAlarmEnable { get; set; }
        public static bool IsOverRangeAlarming { get; private set; }
        public static int PromptCount { get; private set; }

        /// <summary>A prompt beep (module online, offline, stable), counted when prompts are on.</summary>
        public static void PlayPrompt()
        {
            if (PromptSoundEnable) PromptCount++;
        }

        public static void StartOverRangeAlarm() => IsOverRangeAlarming = OverRangeAlarmEnable;
        public static void StopOverRangeAlarm() => IsOverRangeAlarming = false;
    }

    public static class SystemManagement
    {
        public static List<string> GetEnabledSerialPortList()
        {
            var port = Environment.GetEnvironmentVariable("ZALVOTRA_RS232_PORT");
            var ports = string.IsNullOrEmpty(port) ? System.IO.Ports.SerialPort.GetPortNames() : new[] { port };
            return ports.Select(o => $"Serial Port ({o})").ToList();
        }
    }
}

namespace Obdalio.OS.Audio
{
    public static class VolumeHelper
    {
        private static int volume = 50;

        public static int GetSystemVolume() => volume;

        public static bool SetSystemVolume(double value)
        {
            volume = (int)Math.Round(Math.Max(0, Math.Min(100, value)));
            return true;
        }
    }
}

namespace Obdalio.OS
{
    public struct SystemTime
    {
        public ushort year;
        public ushort month;
        public ushort dayOfWeek;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
        public ushort milliseconds;
    }

    public static class TimeUtil
    {
        public static SystemTime DateTime2SystemTime(DateTime t)
        {
            return new SystemTime
            {
                year = (ushort)t.Year, month = (ushort)t.Month, dayOfWeek = (ushort)t.DayOfWeek, day = (ushort)t.Day,
                hour = (ushort)t.Hour, minute = (ushort)t.Minute, second = (ushort)t.Second, milliseconds = (ushort)t.Millisecond,
            };
        }

        public static DateTime SystemTime2DateTime(SystemTime t)
        {
            return new DateTime(t.year, t.month, t.day, t.hour, t.minute, t.second, t.milliseconds);
        }

        public static bool SetLocalTime(SystemTime t) => true;
    }
}

namespace Obdalio.OS.USB
{
    public class UsbDeviceWatcher
    {
        public static UsbDeviceWatcher Instance { get; } = new UsbDeviceWatcher();

        public event EventHandler<UsbStorageCreatEventArgs> OnUsbStorageInserted;
        public event EventHandler<UsbStorageDeleteEventArgs> OnUsbStorageRemoved;

        public class UsbStorageCreatEventArgs : EventArgs
        {
            public StringCollection DiskRoot { get; set; }
            public DriveType DriveType { get; set; }
            public string PNPDeviceID { get; set; }
        }

        public class UsbStorageDeleteEventArgs : EventArgs
        {
            public string PNPDeviceID { get; set; }
        }
    }
}

namespace Obdalio.OS.DeviceDriver
{
    public static class DeviceSetup
    {
        /// <summary>
        /// The instrument has one screen.
        /// </summary>
        public static int GetMonitorNumber() => 1;
    }
}
