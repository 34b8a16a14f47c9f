/*
 * Defines the per-range settings objects kept in each module's file, and the factory list of
 * custom pressure units.
 */
using System.Collections.Generic;
using Obdalio.Core;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 压力模块某一量程的设置：压力类型、单位、分辨率、读数速率、显示的附加信息。
    /// </summary>
    public class PressureModuleConfig
    {
        public PressureType PressureType { get; set; } = PressureType.G;
        public Unit Unit { get; set; } = Unit.Empty;
        /// <summary>
        /// LoadPMConfig applies the unit only when it is a PressureUnit and Resolution is above 0,
        /// so the default 0 leaves an unsaved range untouched.
        /// </summary>
        public int Resolution { get; set; }
        public int ReadingRate { get; set; } = 1;
        public List<string> AuxiliaryInfo { get; set; } = new List<string>();
    }

    /// <summary>
    /// 温湿度模块某一量程的设置。
    /// </summary>
    public class HTModuleConfig
    {
        public int Resolution { get; set; }
        public List<string> AuxiliaryInfo { get; set; } = new List<string>();
    }

    /// <summary>
    /// 模块选中的量程（按量程文本）。
    /// </summary>
    public class ModuleSelectRangeConfig
    {
        public ModuleSelectRangeConfig()
        {
        }

        public ModuleSelectRangeConfig(string selectRange)
        {
            SelectRange = selectRange;
        }

        public string SelectRange { get; set; } = string.Empty;
    }

    /// <summary>
    /// 自定义压力单位（User/System/CustomPressureUnit）。出厂：五个用户单位 USER1…USER5（各为 1 kPa），
    /// 可改名称与换算，不增不删（SetCustomPressurUnit 只改已有的 Id）。
    /// </summary>
    public class CustomPressureUnitConfig
    {
        /// <summary>
        /// Built for each new object: i = 1…5 gives Ids 2901…2905 and names USER1…USER5. A stored
        /// list replaces this one on reading.
        /// </summary>
        public List<CustomPressureUnit> CustomUnits { get; set; } = Enumerable.Range(1, 5).Select(i => new CustomPressureUnit((short)(2900 + i), "USER" + i, PressureUnit.kPa, 1, 1)).ToList();
    }
}
