namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Flashes firmware into one pressure module.
    /// </summary>
    public interface IUpgrader
    {
        bool UpgradeFirmware(string fileName, UpgradeOption option, Func<double, double, double> func);

        bool GetSPRC(out string sprc);

        void Close();
    }
}
