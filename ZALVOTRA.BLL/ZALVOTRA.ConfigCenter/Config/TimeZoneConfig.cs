/*
 * Stores the selected time zone Id and a list built from the zones the system reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 时区设置（User/System/TimeZone）：可选时区与当前选中的时区代码。
    /// 默认取本机时区列表与本机时区。
    /// </summary>
    public class TimeZoneConfig
    {
        public string Seleced { get; set; } = TimeZoneInfo.Local.Id;
        /// <summary>
        /// TimeSpan formatting drops the sign, so it is added by hand: an offset of −5 hours gives
        /// UTC-05:00, and zero gives UTC+00:00.
        /// </summary>
        public List<TimeZoneSetting> Settings { get; set; } = TimeZoneInfo.GetSystemTimeZones()
            .Select(o => new TimeZoneSetting { Key = o.DisplayName, UTC = "UTC" + (o.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + o.BaseUtcOffset.ToString(@"hh\:mm"), Code = o.Id }).ToList();
    }

    public class TimeZoneSetting
    {
        public string Key { get; set; }
        public string UTC { get; set; }
        public string Code { get; set; }
    }
}
