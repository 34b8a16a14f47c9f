namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Module channel named in the arguments (CH1..CH5); the names are also language keys.
    /// </summary>
    public enum UpgradeChannelNumber
    {
        Unknown,
        CH1,
        CH2,
        CH3,
        CH4,
        CH5,
    }
}
