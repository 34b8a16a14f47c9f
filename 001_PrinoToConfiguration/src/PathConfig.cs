namespace PrinoTo.Configuration
{
    /// <summary>
    /// Folders and files the programs use, all under the program's own folder (AppBinPath).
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
        /// 用户升级包解压目录
        /// </summary>
        public string UserUpgradePackage => Path.Combine(AppBinPath, "UpgradePackage");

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
