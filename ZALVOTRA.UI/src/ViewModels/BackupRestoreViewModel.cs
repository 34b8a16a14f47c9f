/*
 * Moves configuration archives between the service's backup folder and a USB disk path. Export
 * asks the service to create a backup named from the current time, then copies that archive to the
 * disk. Import takes the newest archive on the disk, copies it into the backup folder and asks the
 * service to restore it by name. Both end in one result dialog from ShowResult.
 */
using Nng;
using PrinoTo.Framework;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.ConfigBackup;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 配置备份与恢复 with a USB disk: Export backs the configuration up (ConfigBackup) and copies
    /// the archive to the disk; Import copies the newest archive from the disk into the backups and
    /// restores it (ConfigRestore).
    /// </summary>
    public class BackupRestoreViewModel : WindowViewModelBase
    {
        public async void Export(string uDisk)
        {
            var rd = LanguageHelper.LanguageResource;
            // The name is Config_ followed by the local time down to the second (14 digits). Two
            // exports within the same second therefore get the same name, and on the disk the
            // later copy overwrites the earlier one.
            string name = "Config_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.ConfigBackup, new NngConfigBackup { Name = name, Role = PasswordRole.User }).GetNngModel<NngConfigBackup>();
            // A null reply counts as failure, the same as a reply that is not OK.
            bool ok = reply != null && reply.IsOK;
            if (ok)
            {
                string archive = name + ConfigDefine.ConfigBackupSuffix;
                // The service's archive is expected in the backup folder as the name plus the
                // backup suffix. Overwrite is true, so an archive of the same name already on the
                // disk is replaced.
                File.Copy(Path.Combine(ConfigDefine.ConfigPath_Backup, archive), Path.Combine(uDisk, archive), true);
            }
            await ShowResult(rd["Export"], ok);
        }

        public async void Import(string uDisk)
        {
            var rd = LanguageHelper.LanguageResource;
            // Only the top level of the disk is searched, and the newest file by last write time
            // wins. With no match, archive is null and the import fails without contacting the
            // service.
            var archive = new DirectoryInfo(uDisk).GetFiles("*" + ConfigDefine.ConfigBackupSuffix).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
            bool ok = false;
            if (archive != null)
            {
                // The backup folder is created first so the copy has a target; CreateDirectory
                // leaves an existing folder as it is.
                Directory.CreateDirectory(ConfigDefine.ConfigPath_Backup);
                archive.CopyTo(Path.Combine(ConfigDefine.ConfigPath_Backup, archive.Name), true);
                // The service is given the archive name without its extension, the same form
                // Export uses when it creates a backup.
                string name = Path.GetFileNameWithoutExtension(archive.Name);
                var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.ConfigRestore, new NngConfigBackup { Name = name, Role = PasswordRole.User }).GetNngModel<NngConfigBackup>();
                ok = reply != null && reply.IsOK;
            }
            await ShowResult(rd["Import"], ok);
        }

        private Task<object> ShowResult(string operation, bool ok)
        {
            var rd = LanguageHelper.LanguageResource;
            string text = CombineMultiLanguage(new List<string> { operation, ok ? rd["Succeed"] : rd["Failed"] });
            // Success shows an info dialog; failure shows an error dialog with the Tip text as its
            // last argument.
            return ok ? PrinoToMessageDialog.ShowDialogInfo(this, text) : PrinoToMessageDialog.ShowDialogError(this, text, rd["Tip"]);
        }
    }
}
