namespace PrinoTo.Configuration.Base {


    /// <summary>
    /// 磁盘类型枚举类
    /// </summary>
    public enum DiskType {
        /// <summary>
        /// Outer为Temp下
        /// Inside为Result下
        /// </summary>
        Outer,
        Inside,
        /// <summary>
        /// FileManage为Backup下
        /// </summary>
        Inside_FileManage,

    }

}
