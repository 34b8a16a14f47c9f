/*
 * Enumerations for backup and restore settings: whether a configuration is stored as a file or a
 * folder, which configuration is meant, and the operation to perform on a backup.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace ZALVOTRA.ViewModels
{
    //是用文件类型还是文件夹类型
    public enum ConfigFileType
    {
        File,
        Folder
    }
    public enum ConfigType
    {
        CurrentConfig,
        LastConfig,
        BackupConfig
    }
    public enum BackupConfigOperateMode
    {
        Browse,
        Restore,
        Export,
        Import,
        Delete
    }
}
