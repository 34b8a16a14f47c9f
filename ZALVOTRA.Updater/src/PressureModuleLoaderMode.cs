namespace ZALVOTRA.Updater
{
    /// <summary>
    /// 压力模块 bootloader 类型
    /// </summary>
    public enum PressureModuleLoaderMode
    {
        CST,
        CSTV2,
        LIERDA,
    }
}
