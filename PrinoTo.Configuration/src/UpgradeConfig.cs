using System.Text;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// 升级参数：the "key=value;" argument text the updater parses (DeployRoot, Language, Theme,
    /// HostApp, CH1..CH5).
    /// </summary>
    public class UpgradeConfig
    {
        public static UpgradeConfig Instance { get; } = new UpgradeConfig();

        /// <summary>
        /// 主程序当前版本
        /// </summary>
        public string HostApp { get; set; }
        public string Language { get; set; }
        public List<ChannelModuleInfo> ChannelModuleInfos { get; set; } = new List<ChannelModuleInfo>();

        /// <summary>
        /// The install root with its trailing separator: the updater joins program, resources, tools,
        /// config and boot to it.
        /// </summary>
        public string DeployRoot
        {
            get { return PathConfig.Instance.DeployRootPath; }
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.Append($"DeployRoot={DeployRoot};Language={Language};Theme={UserConfig.Instance.Theme};HostApp={HostApp}");
            foreach (var info in ChannelModuleInfos)
            {
                text.Append(";").Append(info);
            }
            return text.ToString();
        }
    }
}
