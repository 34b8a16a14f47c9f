/*
 * Startup snapshot sent as one reply: system information with locale, tone, lock, date-time format
 * and time zone settings, plus battery and power-input data; each part is created with defaults,
 * so none starts null.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using System;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSystemInitialization: NngReplyMsg
    {
        public NngSystemInfo SytemInfo { get; set; } = new NngSystemInfo();
        public NngBattery Battery { get; set; } = new NngBattery();
        public NngDIO DIO { get; set; } = new NngDIO();
    }
    public class NngSystemInfo
    {
        public string ProductID { get; set; } = "PPIa";
        public bool IsIPC { get; set; } = true;
        private List<string> _Languages = new List<string>();
        public List<string> Languages { get { return _Languages; } set { _Languages = value; } }
        public string Language { get; set; } = "en-US";
        public bool EnableTouchTone { get; set; } = true;
        public bool EnablePromptTone { get; set; } = true;
        public bool EnableOverRangeAlarmTone { get; set; } = true;

        public bool IsScreenLock { get; set; } = false;

        public string? DateTimeNowStr { get; set; }

        /// <summary>
        /// DateFormat and TimeFormat are .NET custom format strings: yyyy/MM/dd gives a four-digit
        /// year and two-digit month and day joined by slashes, and HH:mm:ss gives a 24-hour time.
        /// </summary>
        public String DateFormat { get; set; } = "yyyy/MM/dd";

        public string TimeFormat { set; get; } = "HH:mm:ss";

        public string DateSeparator { set; get; } = "/";

        public DateTime DateTimeNow { get; set; }
        //如："China Standard Time"
        public string TimeZoneId = "China Standard Time";
    }
}
