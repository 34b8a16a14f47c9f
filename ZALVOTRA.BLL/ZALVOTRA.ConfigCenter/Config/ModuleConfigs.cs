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
    /// 自定义压力单位（User/System/CustomPressureUnit）。
    /// </summary>
    public class CustomPressureUnitConfig
    {
        public List<CustomPressureUnit> CustomUnits { get; set; } = new List<CustomPressureUnit>();
    }
}
