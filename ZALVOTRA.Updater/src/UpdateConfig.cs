using Newtonsoft.Json;
using Obdalio.Core;
using Obdalio.Log;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Pressure-module upgrade rules, read from UpdateConfig.json beside the program; without the
    /// file the defaults hold.
    /// </summary>
    public class UpdateConfig
    {
        public const string FileName = "UpdateConfig.json";

        private static UpdateConfig _Instance;
        public static UpdateConfig Instance => _Instance ?? (_Instance = Load<UpdateConfig>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)));

        /// <summary>
        /// Offer only packages for the module's hardware.
        /// </summary>
        public bool PressureModuleMatchHardware { get; set; } = true;

        /// <summary>
        /// Offer only the newest package of the module's major version that is newer than its own.
        /// </summary>
        public bool PressureModuleMatchFirmware { get; set; } = true;

        /// <summary>
        /// Channels upgraded whatever their version, with the loader to use.
        /// </summary>
        public Dictionary<UpgradeChannelNumber, PressureModuleLoaderMode> ForceUpgradeChannels { get; set; } = new Dictionary<UpgradeChannelNumber, PressureModuleLoaderMode>();

        /// <summary>
        /// Serial-number prefixes allowed to upgrade; empty allows every module.
        /// </summary>
        public List<string> AllowUpgradeSNPrefixes { get; set; } = new List<string>();

        /// <summary>
        /// Modules only listed, never flashed: by serial number or by firmware version.
        /// </summary>
        public List<string> ForbidUpgradeSNs { get; set; } = new List<string>();

        public List<string> ForbidUpgradeVersions { get; set; } = new List<string>();

        public bool IsForceUpgrade(UpgradeChannelNumber channel, out PressureModuleLoaderMode loaderMode)
        {
            return ForceUpgradeChannels.TryGetValue(channel, out loaderMode);
        }

        public bool IsPressureModuleAllowUpgrade(string sn)
        {
            sn = sn?.Trim() ?? string.Empty;
            return AllowUpgradeSNPrefixes.Count == 0 || AllowUpgradeSNPrefixes.Any(o => sn.StartsWith(o, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsPressureModuleForbidUpgrade(XVersion version, string sn)
        {
            sn = sn?.Trim() ?? string.Empty;
            return ForbidUpgradeSNs.Any(o => string.Equals(o, sn, StringComparison.OrdinalIgnoreCase))
                || ForbidUpgradeVersions.Any(o => string.Equals(o, version.Text.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The settings in the JSON file over the defaults; a missing or unreadable file leaves the defaults.
        /// </summary>
        public static T Load<T>(string path) where T : new()
        {
            var config = new T();
            try
            {
                if (File.Exists(path))
                    JsonConvert.PopulateObject(File.ReadAllText(path), config);
            }
            catch (Exception ex)
            {
                LogHelper.Warn(typeof(T).Name + " load failed," + ex.Message);
            }
            return config;
        }
    }
}
