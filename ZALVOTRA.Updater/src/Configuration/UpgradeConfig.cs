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
        public static UpgradeConfig Instance => _Instance ?? (_Instance = UpdateConfig.Load<UpgradeConfig>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)));

        /// <summary>
        /// Whether a package's boot folder replaces the bootloader.
        /// </summary>
        public bool IsBootloaderUpgrade { get; set; } = false;
    }
}
