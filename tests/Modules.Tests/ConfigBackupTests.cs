/*
 * Writes files under the current config folder and backs them up under a name. It then changes
 * them and checks that Restore brings the backup back, that RestoreFormLast undoes that restore,
 * and that an unknown backup name fails. Backup gets every flag true, so the Mfr file is included.
 * Restore gets a false first flag, and the Mfr file keeps its changed text.
 */
using Backend.Tests;
using Xunit;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.Common;

namespace Modules.Tests
{
    [Collection("backend")]
    public class ConfigBackupTests
    {
        /// <summary>
        /// Creates any missing folders and overwrites an existing file.
        /// </summary>
        private static string Write(string relative, string text)
        {
            var path = Path.Combine(ConfigDefine.ConfigPath_Current, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Restore_BringsBackTheBackup_AndRestoreFromLastUndoesIt_MfrOnlyForTheFactory()
        {
            BackendHost.UseTempConfig();
            var system = Write("User/Custom/System/Backup-Test.config", "saved");
            var mfr = Write("Mfr/Backup-Test.config", "mfr saved");
            Assert.True(ConfigBackupHelper.Backup("t1", true, true, true));

            File.WriteAllText(system, "changed");
            File.WriteAllText(mfr, "mfr changed");
            Assert.True(ConfigBackupHelper.Restore("t1", false, true, true));
            Assert.Equal("saved", File.ReadAllText(system));
            Assert.Equal("mfr changed", File.ReadAllText(mfr));

            // RestoreFormLast returns to the state just before the last Restore, so "changed"
            // comes back.
            Assert.True(ConfigBackupHelper.RestoreFormLast(false, true, true));
            Assert.Equal("changed", File.ReadAllText(system));
            Assert.False(ConfigBackupHelper.Restore("no-such-backup", false, true, true));
        }
    }
}
