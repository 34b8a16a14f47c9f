namespace PrinoTo.Configuration
{
    /// <summary>
    /// Folders and files the programs use, under the program's own folder (AppBinPath) or the install root.
    /// </summary>
    public class PathConfig
    {
        public static PathConfig Instance { get; } = new PathConfig();

        private PathConfig()
        {
        }

        /// <summary>
        /// The folder the running program lies in.
        /// </summary>
        public string AppBinPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        /// <summary>
        /// 崩溃日志目录
        /// </summary>
        public string CollapseLogPath => Path.Combine(AppBinPath, "CollapseLog");

        /// <summary>
        /// The install root, ending with a separator: the programs lie in root\program\current\(ui, bll, …),
        /// beside root\program\recover, resources, tools, config and boot.
        /// </summary>
        public string DeployRootPath => Path.GetFullPath(Path.Combine(AppBinPath, "../../../"));

        /// <summary>
        /// 用户升级包解压目录: under the install root, outside program\current, which the updater moves to
        /// program\recover before it copies the package in.
        /// </summary>
        public string UserUpgradePackage => Path.Combine(DeployRootPath, "UpgradePackage");

        /// <summary>
        /// 数据库安装包与安装目录
        /// </summary>
        public string PgInstallerZip => Path.Combine(AppBinPath, "component", "pgsql.zip");
        public string PgServerBasePath => Path.Combine(AppBinPath, "pgsql");
        public string PgCtlExePath => Path.Combine(PgServerBasePath, "bin", "pg_ctl.exe");
        public string PgDataPath => Path.Combine(PgServerBasePath, "data");
        public string PgMasterPidPath => Path.Combine(PgDataPath, "postmaster.pid");
        public string PgMasterOptsPath => Path.Combine(PgDataPath, "postmaster.opts");
    }
}
