using Newtonsoft.Json;
using Obdalio.Log;

namespace ZALVOTRA.Updater.Configuration
{
    /// <summary>
    /// Program-update switches, read from UpgradeConfig.json beside the program; without the file
    /// the defaults hold.
    /// </summary>
    public class UpgradeConfig
    {
        public const string FileName = "UpgradeConfig.json";

        private static UpgradeConfig _Instance;
        public static UpgradeConfig Instance => _Instance ?? (_Instance = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)));

        /// <summary>
        /// Whether a package's boot folder replaces the bootloader.
        /// </summary>
        public bool IsBootloaderUpgrade { get; set; } = false;

        public static UpgradeConfig Load(string path)
        {
            var config = new UpgradeConfig();
            try
            {
                if (File.Exists(path))
                    JsonConvert.PopulateObject(File.ReadAllText(path), config);
            }
            catch (Exception ex)
            {
                LogHelper.Warn("UpgradeConfig load failed," + ex.Message);
            }
            return config;
        }
    }
}
