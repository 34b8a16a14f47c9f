using PrinoTo.Configuration;
using Xunit;

namespace Framework.Tests
{
    [Collection("UserConfig")]
    public class UpgradeConfigTests
    {
        /// <summary>
        /// The updater reads "key=value;" pairs and each channel as CHn={FW:..,COM:..,SN:..}.
        /// </summary>
        [Fact]
        public void ToString_GivesTheUpdaterItsArguments()
        {
            var config = new UpgradeConfig { HostApp = "ZALVOTRA V1.2.3.4", Language = "en-US" };
            config.ChannelModuleInfos.Add(new ChannelModuleInfo { ChannelName = "CH3", ChannelVersion = "DPS-EXV00.00.00.19", COM = "COM9", SN = "DPSE0230250008" });

            var args = config.ToString();

            Assert.StartsWith("DeployRoot=", args);
            Assert.Contains(";Language=en-US;", args);
            Assert.Contains(";HostApp=ZALVOTRA V1.2.3.4;CH3={FW:DPS-EXV00.00.00.19,COM:COM9,SN:DPSE0230250008}", args);
        }

        /// <summary>
        /// The UI runs in root\program\current\ui\ (here the test's bin\Debug\net10.0\ stands for it). The
        /// updater parses DeployRoot as the root, joins "program" to it by concatenation and moves
        /// program\current away before copying from the package folder, which must lie outside it.
        /// </summary>
        [Fact]
        public void DeployRoot_IsTheInstallRootTheUpdaterJoinsItsFoldersTo()
        {
            var deployRoot = ZALVOTRA.Updater.Helper.ParseKeyValuePairFromText(new UpgradeConfig().ToString(), ';')["DeployRoot"];
            var current = Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar))!;
            var program = Path.GetDirectoryName(current)!;

            Assert.Equal(program, deployRoot + Path.GetFileName(program));
            Assert.StartsWith(deployRoot, PathConfig.Instance.UserUpgradePackage);
            Assert.False(PathConfig.Instance.UserUpgradePackage.StartsWith(current));
        }
    }
}
