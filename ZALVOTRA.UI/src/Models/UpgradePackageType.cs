namespace ZALVOTRA
{
    /// <summary>
    /// 升级包类型, from the package name's mark ("FIRMWARE" or "LANG").
    /// </summary>
    public enum UpgradePackageType
    {
        Firmware,
        Language
    }
}
