namespace ZALVOTRA.Updater
{
    /// <summary>
    /// 升级程序的 环境变量
    /// 包括
    /// 路径、配置、待升级的模块详细信息列表 等
    /// </summary>
    public class UpdaterEnvironment
    {
        /// <summary>
        /// Relative path, so it has to be combined with one of the root folders before use.
        /// </summary>
        public const string NewHostAppFilePath = @"program\ZALVOTRA.exe";

        /// <summary>
        ///  语言代码
        ///  用户选择的 语言
        /// </summary>
        public string LanguageCode { get; set; }


        /// <summary>
        /// 部署包 的 根目录
        /// </summary>
        public string DeployDirectoryRootPath { get; set; }

        /// <summary>
        /// 要 更新的 路径
        /// </summary>
        public string UpdateDirectoryRootPath { get; set; }

        /// <summary>
        /// 要 更新的文件信息 数组
        /// </summary>
        public ZALVOTRA.Updater.Update.UpdateItem[] Items { get; set; }

        /// <summary>
        /// Stores the arguments as given; none are checked for null or copied, so Items shares the
        /// caller's array.
        /// </summary>
        public UpdaterEnvironment(string languageCode, string deployDirectoryRootPath, string updateDirectoryRootPath, ZALVOTRA.Updater.Update.UpdateItem[] items)
        {
            LanguageCode = languageCode;
            DeployDirectoryRootPath = deployDirectoryRootPath;
            UpdateDirectoryRootPath = updateDirectoryRootPath;
            Items = items;
        }
    }
}
