/*
 * Saves, restores, inspects and resets the instrument's configuration files. Backup and Restore
 * both go through Zip and Extract, which take paths relative to ConfigPath_Current and let Covers
 * decide, per path, whether the factory, system or module flag applies. Restore first zips every
 * current file into the single Last archive, so RestoreFormLast undoes only the most recent
 * restore, and a second restore overwrites that archive. Reset works on the Custom folder directly
 * and touches no archive.
 */
using System.IO.Compression;
using Obdalio.Log;
using ZALVOTRA.Common;

namespace ZALVOTRA.BLL.Modules
{
    /// <summary>
    /// Backups of the configuration folder (ConfigDefine.ConfigPath_Current) as zip archives
    /// "name.ZALVOTRAConfig" under ConfigPath_Backup; at most ConfigBackupMaxNumber are kept (the
    /// oldest goes). The manufacturer settings (Mfr) are only saved and restored for the factory
    /// role; system and module settings each by their flag. Before a restore the present settings
    /// are saved to ConfigPath_Last, which RestoreFormLast brings back.
    /// </summary>
    public static class ConfigBackupHelper
    {
        private const string LastName = "Last";

        public static bool Backup(string name, bool isFactory, bool system, bool module)
        {
            // Path separators are among the invalid file-name characters, so a name that passes
            // stays inside ConfigPath_Backup.
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;
            Directory.CreateDirectory(ConfigDefine.ConfigPath_Backup);
            var archive = BackupFile(name);
            Zip(archive, isFactory, system, module);
            // The new archive has the newest write time and counts toward the limit: with a limit
            // of 5 and five older backups, the oldest of those six is deleted.
            foreach (var old in Directory.GetFiles(ConfigDefine.ConfigPath_Backup, "*" + ConfigDefine.ConfigBackupSuffix)
                         .OrderByDescending(File.GetLastWriteTimeUtc).Skip(ConfigDefine.ConfigBackupMaxNumber))
                File.Delete(old);
            return true;
        }

        public static bool Restore(string name, bool isFactory, bool system, bool module)
        {
            var archive = BackupFile(name);
            if (!File.Exists(archive))
                return false;
            Directory.CreateDirectory(ConfigDefine.ConfigPath_Last);
            // All three flags are true here, so the Last archive holds every current file,
            // whatever the restore will overwrite.
            Zip(LastFile(), true, true, true);
            Extract(archive, isFactory, system, module);
            return true;
        }

        public static bool RestoreFormLast(bool isFactory, bool system, bool module)
        {
            var archive = LastFile();
            if (!File.Exists(archive))
                return false;
            Extract(archive, isFactory, system, module);
            return true;
        }

        /// <summary>Unpacks a backup beside it (folder of the same name) so its files can be looked at.</summary>
        public static bool UnZip(string name)
        {
            var archive = BackupFile(name);
            if (!File.Exists(archive))
                return false;
            var folder = Path.Combine(ConfigDefine.ConfigPath_Backup, name);
            // This overload of ExtractToDirectory will not overwrite existing files, so an earlier
            // unpacked copy is removed first.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            ZipFile.ExtractToDirectory(archive, folder);
            return true;
        }

        /// <summary>
        /// Back to the default settings: the user's own (Custom) settings are removed, so the
        /// Default ones apply again. The account files stay unless resetAccount.
        /// </summary>
        public static bool Reset(bool resetAccount, bool module)
        {
            var custom = ConfigDefine.ConfigPath_Current_User_Custom;
            // A missing Custom folder counts as already reset.
            if (!Directory.Exists(custom))
                return true;
            foreach (var file in Directory.GetFiles(custom, "*", SearchOption.AllDirectories))
            {
                var relative = Relative(custom, file);
                // Module files are matched only at the top of Custom, as a path beginning with
                // Config_Directory_Module and a slash. Account files are matched anywhere by a
                // case-insensitive "Account" in the file name. Only files are deleted, and empty
                // folders remain.
                if (!module && relative.StartsWith(ConfigDefine.Config_Directory_Module + "/"))
                    continue;
                if (!resetAccount && Path.GetFileName(file).IndexOf("Account", StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;
                File.Delete(file);
            }
            LogHelper.Info("Config reset");
            return true;
        }

        private static string BackupFile(string name) => Path.Combine(ConfigDefine.ConfigPath_Backup, name + ConfigDefine.ConfigBackupSuffix);

        private static string LastFile() => Path.Combine(ConfigDefine.ConfigPath_Last, LastName + ConfigDefine.ConfigBackupSuffix);

        /// <summary>
        /// Forward slashes make the prefix checks in Reset and Covers, and the zip entry names, the
        /// same on Windows and Linux.
        /// </summary>
        private static string Relative(string root, string file) => Path.GetRelativePath(root, file).Replace('\\', '/');

        /// <summary>Which files under ConfigPath_Current the flags cover.</summary>
        private static bool Covers(string relative, bool isFactory, bool system, bool module)
        {
            // The factory folder is tested first, so a module folder nested inside it follows
            // isFactory. Otherwise a module folder counts only below the top level, and a
            // top-level one falls to system.
            if (relative.StartsWith(ConfigDefine.Config_Directory_Mfr + "/"))
                return isFactory;
            if (relative.Contains("/" + ConfigDefine.Config_Directory_Module + "/"))
                return module;
            return system;
        }

        private static void Zip(string archive, bool isFactory, bool system, bool module)
        {
            var root = ConfigDefine.ConfigPath_Current;
            // ZipFile.Open in Create mode fails on an existing file, hence the delete. A missing
            // root still leaves an empty archive behind.
            if (File.Exists(archive))
                File.Delete(archive);
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                if (!Directory.Exists(root))
                    return;
                foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    var relative = Relative(root, file);
                    if (Covers(relative, isFactory, system, module))
                        zip.CreateEntryFromFile(file, relative);
                }
            }
        }

        private static void Extract(string archive, bool isFactory, bool system, bool module)
        {
            var root = Path.GetFullPath(ConfigDefine.ConfigPath_Current);
            using (var zip = ZipFile.OpenRead(archive))
            {
                foreach (var entry in zip.Entries)
                {
                    // Entries with an empty Name are folder entries. Files on disk that are not in
                    // the archive are kept, because extraction only adds or overwrites.
                    if (string.IsNullOrEmpty(entry.Name) || !Covers(entry.FullName, isFactory, system, module))
                        continue;
                    var target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    // Entries whose resolved path does not begin with the root are skipped.
                    if (!target.StartsWith(root))
                        continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}
