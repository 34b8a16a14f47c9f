namespace PrinoTo.Configuration
{
    /// <summary>
    /// WLAN 无线模式 (UserConfig.WLANBroadcastingMode), offered in declaration order.
    /// </summary>
    public enum BroadcastMode
    {
        Auto,
        IEEE80211b,
        IEEE80211g,
        IEEE80211n,
        IEEE80211ac
    }
}
