/*
 * Stores the manufacturer-level product features, and a missing file gets these defaults.
 */
using System.Collections.Generic;
using Obdalio.Core;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 产品功能（Mfr/ProductFeature）：默认压力类型、是否可切换压力类型、语言。
    /// </summary>
    public class ProductFeatureConfig
    {
        public PressureType DefaultPressureType { get; set; } = PressureType.G;
        public bool IsSupportPressureTypeChange { get; set; } = true;
        /// <summary>
        /// 产品级语言，非空时优先于用户语言。
        /// </summary>
        public string Language { get; set; } = string.Empty;
        /// <summary>
        /// The default list offers en-US and zh-CN, and a stored list replaces it on reading.
        /// </summary>
        public List<string> Languages { get; set; } = new List<string> { "en-US", "zh-CN" };
    }
}
