/*
 * Reads and writes the manufacturer's files through ConfigFile, one file per settings object, with
 * no caching. Each Get reads the file again, and a missing file is written with defaults.
 */
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.System;

namespace ZALVOTRA.ConfigCenter
{
    /// <summary>
    /// 厂家配置（Current/Mfr）。
    /// </summary>
    public class MfrConfigManager
    {
        public static ProductInfoConfig GetProductInfoConfig() => ConfigFile.Read<ProductInfoConfig>(ConfigFile.MfrPath(ConfigDefine.ConfigFileName_RelativePath[ConfigFileName.ProductInfo]));
        public static void SetProductInfoConfig(ProductInfoConfig config) => ConfigFile.Write(ConfigFile.MfrPath(ConfigDefine.ConfigFileName_RelativePath[ConfigFileName.ProductInfo]), config);

        /// <summary>
        /// This file name is a literal, while the other names come from the ConfigFileName table.
        /// </summary>
        public static ProductFeatureConfig GetProductFeatureConfig() => ConfigFile.Read<ProductFeatureConfig>(ConfigFile.MfrPath("ProductFeature"));
        public static void SetProductFeatureConfig(ProductFeatureConfig config) => ConfigFile.Write(ConfigFile.MfrPath("ProductFeature"), config);

        public static InstructionConfig GetInstructionConfig() => ConfigFile.Read<InstructionConfig>(ConfigFile.MfrPath(ConfigDefine.ConfigFileName_RelativePath[ConfigFileName.Instruction]));
    }
}
