/*
 * Reads and writes the user's settings files through ConfigFile, and every call goes to disk.
 * System-wide settings are one object per file. Each module has one file that holds its category,
 * its selected range, and a dictionary of per-range sections keyed by trimmed range text. Every
 * setter for a keyed module reads the whole file, changes one part, stamps the category and writes
 * it all back. For a range never saved, the getters return a default section without storing it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obdalio.Business;
using Obdalio.Business.Config;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter.Config;
using ZALVOTRA.ConfigCenter.Config.Moduel;
using ZALVOTRA.ConfigCenter.Config.System;

namespace ZALVOTRA.ConfigCenter
{
    /// <summary>
    /// 用户配置（Current/User/Custom）。模块的设置按模块键（内置模块用名称，外接模块用序列号）
    /// 各存一个文件，其中按量程文本分项。
    /// </summary>
    public class UserConfigManager
    {
        /// <summary>
        /// Resolves the file name through the ConfigFileName table and places it under the user's
        /// Custom directory.
        /// </summary>
        private static string SystemPath(ConfigFileName name) => ConfigFile.UserPath(ConfigDefine.ConfigFileName_RelativePath[name]);
        /// <summary>
        /// Drops from the key any character not allowed in a file name, so SN "AB/12" maps to the
        /// file "AB12". Keys that differ only in such characters share one file, and a null key
        /// throws.
        /// </summary>
        private static string ModulePath(string key) => ConfigFile.UserPath(Path.Combine(ConfigDefine.Config_Directory_Module, string.Concat(key.Split(Path.GetInvalidFileNameChars()))));

        public static ServiceConfig GetServiceConfig() => ConfigFile.Read<ServiceConfig>(SystemPath(ConfigFileName.Service));
        public static void SetServiceConfig(ServiceConfig config) => ConfigFile.Write(SystemPath(ConfigFileName.Service), config);

        public static PersonalizationConfig GetPersonalizationConfig() => ConfigFile.Read<PersonalizationConfig>(SystemPath(ConfigFileName.Personalization));
        public static void SetPersonalizationConfig(PersonalizationConfig config) => ConfigFile.Write(SystemPath(ConfigFileName.Personalization), config);

        public static RS232Config GetRS232Config() => ConfigFile.Read<RS232Config>(SystemPath(ConfigFileName.RS232));
        public static void SetRS232Config(RS232Config config) => ConfigFile.Write(SystemPath(ConfigFileName.RS232), config);

        public static ProtocolConfig GetProtocolConfig() => ConfigFile.Read<ProtocolConfig>(SystemPath(ConfigFileName.Protocol));
        public static void SetProtocolConfig(ProtocolConfig config) => ConfigFile.Write(SystemPath(ConfigFileName.Protocol), config);

        public static CustomPressureUnitConfig GetCustomPressureUnitConfig() => ConfigFile.Read<CustomPressureUnitConfig>(SystemPath(ConfigFileName.CustomPressureUnit));
        public static void SetCustomPressureUnitConfig(CustomPressureUnitConfig config) => ConfigFile.Write(SystemPath(ConfigFileName.CustomPressureUnit), config);

        /// <summary>
        /// The time zone file uses a literal name under the System directory instead of the table.
        /// </summary>
        public static TimeZoneConfig GetTimeZoneConfig() => ConfigFile.Read<TimeZoneConfig>(ConfigFile.UserPath(Path.Combine(ConfigDefine.Config_Directory_System, "TimeZone")));
        public static void SetTimeZoneConfig(TimeZoneConfig config) => ConfigFile.Write(ConfigFile.UserPath(Path.Combine(ConfigDefine.Config_Directory_System, "TimeZone")), config);

        public static VirtualModuleConfig GetVirtualModuleConfig() => ConfigFile.Read<VirtualModuleConfig>(ConfigFile.UserPath(Path.Combine(ConfigDefine.Config_Directory_Module, "VirtualModule")));

        /// <summary>
        /// 注意参数顺序：上限在前，下限在后。
        /// </summary>
        public static void SetVirtualModuleConfig(bool enabled, VirtualCHCalculateType calculateType, List<ChannelName> involvedAverageChannels, List<ChannelName> involvedDiffChannels, double urv_kPa, double lrv_kPa)
        {
            // Writes a new object, so every field must be passed. To change one field, a caller
            // reads the current config first and passes the rest back.
            ConfigFile.Write(ConfigFile.UserPath(Path.Combine(ConfigDefine.Config_Directory_Module, "VirtualModule")), new VirtualModuleConfig
            {
                Enabled = enabled,
                CalculateType = calculateType,
                InvolvedAverageChannels = involvedAverageChannels,
                InvolvedDiffChannels = involvedDiffChannels,
                VirtualUrv_kPa = urv_kPa,
                VirtualLrv_kPa = lrv_kPa,
            });
        }

        #region 模块设置

        /// <summary>
        /// 确保模块的配置文件存在并记下其类别。
        /// </summary>
        public static void LoadModule(string key, string category) => UpdateModule(key, category, m => { });

        /// <summary>
        /// Returns an empty SelectRange for a module with no saved selection.
        /// </summary>
        public static ModuleSelectRangeConfig GetModuleSelectRangeConfig(string key) => ReadModule(key).SelectRange;
        public static void SetModuleSelectRangeConfig(string key, string category, ModuleSelectRangeConfig config) => UpdateModule(key, category, m => m.SelectRange = config);

        /// <summary>
        /// The trimmed range text selects the section. An unknown range gives a
        /// PressureModuleConfig with its defaults: G, Unit.Empty, resolution 0 and reading rate 1.
        /// </summary>
        public static PressureModuleConfig GetPressureModuleConfig(string key, string rangeText) => ReadRange(key, rangeText).Pressure;
        /// <summary>
        /// Replaces the whole section, so the caller must pass a complete object, not just the
        /// changed fields.
        /// </summary>
        public static void SetPressureModuleConfig(string key, string rangeText, string category, PressureModuleConfig config) => UpdateRange(key, rangeText, category, r => r.Pressure = config);

        /// <summary>
        /// 温湿度模块同一量程只存一份设置，通道信号不参与查找。
        /// </summary>
        public static HTModuleConfig GetHTModuleConfig(string key, string rangeText, SignalCategory signal) => ReadRange(key, rangeText).HT;
        public static void SetHTModuleConfig(string key, string rangeText, string category, HTModuleConfig config) => UpdateRange(key, rangeText, category, r => r.HT = config);

        public static StabilityConfig GetStabilityConfig(string key, string rangeText) => ReadRange(key, rangeText).Stability;
        public static void SetStabilityConfig(string key, string rangeText, string category, StabilityConfig config) => UpdateRange(key, rangeText, category, r => r.Stability = config);

        public static FilterConfig GetFilterConfig(string key, string rangeText) => ReadRange(key, rangeText).Filter;
        public static void SetFilterConfig(string key, string rangeText, string category, FilterConfig config) => UpdateRange(key, rangeText, category, r => r.Filter = config);

        public static TareConfig GetTareConfig(string key, string rangeText) => ReadRange(key, rangeText).Tare;
        public static void SetTareConfig(string key, string rangeText, string category, TareConfig config) => UpdateRange(key, rangeText, category, r => r.Tare = config);

        public static HeightCorrectionConfig GetHeightCorrectionConfig(string key, string rangeText) => ReadRange(key, rangeText).HeightCorrection;
        public static void SetHeightCorrectionConfig(string key, string rangeText, string category, HeightCorrectionConfig config) => UpdateRange(key, rangeText, category, r => r.HeightCorrection = config);

        private static ModuleConfigFile ReadModule(string key) => ConfigFile.Read<ModuleConfigFile>(ModulePath(key));

        private static ModuleRangeConfig ReadRange(string key, string rangeText)
        {
            // Null range text becomes the empty key. The dictionary lookup is ordinal and
            // case-sensitive, so "100 kPa" and "100 KPA" are different ranges.
            return ReadModule(key).Ranges.TryGetValue(rangeText?.Trim() ?? string.Empty, out var range) ? range : new ModuleRangeConfig();
        }

        private static void UpdateModule(string key, string category, Action<ModuleConfigFile> change)
        {
            // ReadModule creates the file with defaults if it is missing, so an update on a new
            // key starts from an empty module.
            var module = ReadModule(key);
            // The category is overwritten on every update, so the last caller's category wins.
            module.Category = category;
            change(module);
            // The whole file is written back, and the other ranges and the selection pass through
            // unchanged.
            ConfigFile.Write(ModulePath(key), module);
        }

        private static void UpdateRange(string key, string rangeText, string category, Action<ModuleRangeConfig> change)
        {
            UpdateModule(key, category, m =>
            {
                var text = rangeText?.Trim() ?? string.Empty;
                // A range saved for the first time gets a fresh section, so its other parts start
                // at their defaults; then change sets the one part.
                if (!m.Ranges.TryGetValue(text, out var range))
                    m.Ranges[text] = range = new ModuleRangeConfig();
                change(range);
            });
        }

        /// <summary>
        /// The shape of one module's JSON file; the Ranges keys are trimmed range texts.
        /// </summary>
        internal class ModuleConfigFile
        {
            public string Category { get; set; } = string.Empty;
            public ModuleSelectRangeConfig SelectRange { get; set; } = new ModuleSelectRangeConfig();
            public Dictionary<string, ModuleRangeConfig> Ranges { get; set; } = new Dictionary<string, ModuleRangeConfig>();
        }

        /// <summary>
        /// All settings kept for one range. Each part starts at its own default, so when a section
        /// in the file is partial, the missing parts keep these defaults.
        /// </summary>
        internal class ModuleRangeConfig
        {
            public PressureModuleConfig Pressure { get; set; } = new PressureModuleConfig();
            public HTModuleConfig HT { get; set; } = new HTModuleConfig();
            public StabilityConfig Stability { get; set; } = new StabilityConfig();
            public FilterConfig Filter { get; set; } = new FilterConfig();
            public TareConfig Tare { get; set; } = new TareConfig();
            public HeightCorrectionConfig HeightCorrection { get; set; } = new HeightCorrectionConfig();
        }

        #endregion
    }
}
