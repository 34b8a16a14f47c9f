/*
 * Applies an extracted update to a deployed installation. The running program folder is first
 * moved into a numbered backup under the recover folder. Then each non-empty section of the update
 * (program, optionally boot, resources, tools, config) is copied over its deployed counterpart.
 * The constructor fixes every source and target path once. Execute drives the sequence, reporting
 * stage text from the application's resource dictionary and byte progress through the supplied
 * delegates. Backup folders are named here and parsed again by the next run to pick the next
 * number.
 */
using ZALVOTRA.Updater.Configuration;

using Obdalio.Log;
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;

namespace ZALVOTRA.Updater.Update
{
    public class ProgramUpdater : IUpdater
    {
        /// <summary>
        /// 升級程式資料夾名稱。
        /// </summary>
        public const string FOLDER_PROGRAM_NAME = "program";
        /// <summary>
        /// 升級資源資料夾名稱。
        /// </summary>
        public const string FOLDER_RESOURCES_NAME = "resources";
        /// <summary>
        /// 升級工具資料夾名稱。
        /// </summary>
        public const string FOLDER_TOOLS_NAME = "tools";
        /// <summary>
        /// 升級組態資料夾名稱。
        /// </summary>
        public const string FOLDER_CONFIG_NAME = "config";
        /// <summary>
        /// 升級開機程式資料夾名稱。
        /// </summary>
        public const string FOLDER_BOOT_NAME = "boot";
        /// <summary>
        /// 目前程式資料夾名稱。
        /// </summary>
        public const string FOLDER_CURRENT_NAME = "current";
        /// <summary>
        /// 還原程式資料夾名稱。
        /// </summary>
        public const string FOLDER_RECVOVER_NAME = "recover";

        /// <summary>
        /// 最大目錄數量。
        /// </summary>
        public const ushort MaxRecoverIndex = 255;

        /// <summary>
        /// 目前執行目錄。
        /// </summary>
        public string ProgramPath { get; private set; }
        /// <summary>
        /// 執行當下 resources 目錄。
        /// </summary>
        public string ResourcesPath { get; private set; }

        public string ToolsPath { get; private set; }

        public string ConfigPath { get; private set; }

        public string BootPath { get; private set; }
        public string CurrentDirPath { get; private set; }
        public string RecoveryDirPath { get; private set; }
        public string UpdatingProgramPath { get; private set; }
        public string UpdatingResourcesPath { get; private set; }
        public string UpdatingToolsPath { get; private set; }
        public string UpdatingConfigPath { get; private set; }
        public string UpdatingBootPath { get; private set; }

        /// <summary>
        /// 升級 zip 檔案路徑。
        /// </summary>
        public string UpgradeFilePath { get; set; }

        /// <summary>
        /// deployRootPath is joined to the folder names by plain concatenation, so it must already
        /// end with a directory separator (for example "D:\\app\\" gives "D:\\app\\program");
        /// updatingRootPath goes through Path.Combine and needs no trailing separator.
        /// </summary>
        public ProgramUpdater(string deployRootPath, string updatingRootPath)
        {
            this.ProgramPath = deployRootPath + FOLDER_PROGRAM_NAME;
            this.ResourcesPath = deployRootPath + FOLDER_RESOURCES_NAME;
            this.ToolsPath = deployRootPath + FOLDER_TOOLS_NAME;
            this.ConfigPath = deployRootPath + FOLDER_CONFIG_NAME;
            this.BootPath = deployRootPath + FOLDER_BOOT_NAME;

            // The live program folder and all recover backups are children of ProgramPath, so a
            // backup is a move between sibling folders.
            this.CurrentDirPath = Path.Combine(this.ProgramPath, FOLDER_CURRENT_NAME);
            this.RecoveryDirPath = Path.Combine(this.ProgramPath, FOLDER_RECVOVER_NAME);
            this.UpdatingProgramPath = Path.Combine(updatingRootPath, FOLDER_PROGRAM_NAME);
            this.UpdatingBootPath = System.IO.Path.Combine(updatingRootPath, FOLDER_BOOT_NAME);
            this.UpdatingResourcesPath = Path.Combine(updatingRootPath, FOLDER_RESOURCES_NAME);
            this.UpdatingToolsPath = Path.Combine(updatingRootPath, FOLDER_TOOLS_NAME);
            this.UpdatingConfigPath = Path.Combine(updatingRootPath, FOLDER_CONFIG_NAME);
        }

        #region IUpgrade members

        /// <summary>
        /// 執行升級程式檔案。
        /// </summary>
        public bool Execute(UpdateSimpleInfoDelegate updateInfo, UpdateProgressDelegate updateProgress)
        {
            // The backup happens before any copying, and a failed move is only logged, so copying
            // still proceeds even if the current folder could not be moved.
            updateInfo.Invoke(System.Windows.Application.Current.Resources["BackingUpSW"].ToString());
            MoveCurrentProramToRecover();

            // Each stage is skipped when its source folder is missing or empty, so an update
            // package only needs the sections it changes.
            if (System.IO.Directory.Exists(UpdatingProgramPath) && System.IO.Directory.GetFileSystemEntries(UpdatingProgramPath).Length > 0)
            {
                updateInfo.Invoke(System.Windows.Application.Current.Resources["UpgradeMainSW"].ToString());
                // A failed copy returns false at once, leaving later stages unapplied while
                // earlier stages stay as copied.
                if (!this.CopyUpdatingProgramToCurrent(UpdatingProgramPath, CurrentDirPath, updateProgress))
                {
                    return false;
                }
            }
            // Boot files are replaced only when the configuration enables it; processes named
            // Bootloader are ended first, and the result of that attempt is not checked before
            // copying.
            if (UpgradeConfig.Instance.IsBootloaderUpgrade)
            {
                if (System.IO.Directory.Exists(UpdatingBootPath) && System.IO.Directory.GetFileSystemEntries(UpdatingBootPath).Length > 0)
                {
                    KillProgram("Bootloader");
                    updateInfo.Invoke(System.Windows.Application.Current.Resources["UpgradeBootSW"].ToString());
                    if (!this.CopyUpdatingProgramToCurrent(UpdatingBootPath, BootPath, updateProgress))
                    {
                        return false;
                    }
                }
            }

            if (System.IO.Directory.Exists(UpdatingResourcesPath) && System.IO.Directory.GetFileSystemEntries(UpdatingResourcesPath).Length > 0)
            {
                updateInfo.Invoke(System.Windows.Application.Current.Resources["UpgradeResorce"].ToString());
                if (!this.CopyUpdatingProgramToCurrent(UpdatingResourcesPath, ResourcesPath, updateProgress))
                {
                    return false;
                }
            }
            if (System.IO.Directory.Exists(UpdatingToolsPath) && System.IO.Directory.GetFileSystemEntries(UpdatingToolsPath).Length > 0)
            {
                updateInfo.Invoke(System.Windows.Application.Current.Resources["UpgradeResorce"].ToString());
                if (!this.CopyUpdatingProgramToCurrent(UpdatingToolsPath, ToolsPath, updateProgress))
                {
                    return false;
                }
            }
            if (System.IO.Directory.Exists(UpdatingConfigPath) && System.IO.Directory.GetFileSystemEntries(UpdatingConfigPath).Length > 0)
            {
                updateInfo.Invoke(System.Windows.Application.Current.Resources["UpgradeConfig"].ToString());
                if (!this.CopyUpdatingProgramToCurrent(UpdatingConfigPath, ConfigPath, updateProgress))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 確認程式關閉
        /// </summary>
        private bool KillProgram(string processName)
        {
            // Each process returned by name is ended and waited for in turn.
            Process[] processArray = Process.GetProcessesByName(processName);
            foreach (Process p in processArray)
            {
                if (p.ProcessName.ToUpper().Contains(processName.ToUpper()))
                {
                    try
                    {
                        p.Kill();
                        p.WaitForExit();
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // The first process that cannot be ended makes the method return false,
                        // and any later processes in the array are not ended.
                        return false;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 將目前執行程式搬移至 recover 目錄下。
        /// </summary>
        private void MoveCurrentProramToRecover()
        {
            // 取得 recover 最大執行數
            string fullName;
            string versionName;
            ushort maxIndex = GetRecoverMaxIndex(out fullName, out versionName);
            string destPath;

            // At the 255 limit, DirectoryHelper.Delete is called with the recover path and the
            // newest backup, that backup is then moved to the 00000 name for its version, and
            // numbering restarts so this backup becomes 00001.
            if (maxIndex == MaxRecoverIndex)
            {
                DirectoryHelper.Delete(RecoveryDirPath, fullName);
                string oldFolderName = FormatPrefixText(0) + "_" + versionName;
                DirectoryHelper.Move(Path.Combine(RecoveryDirPath, fullName), Path.Combine(RecoveryDirPath, oldFolderName));
                maxIndex = 0;
            }
            maxIndex++;
            destPath = Path.Combine(RecoveryDirPath, FormatPrefixText(maxIndex) + "_" + versionName);
            LogHelper.Info($"CurrentDirPath={CurrentDirPath}, destPath={destPath} maxindex={maxIndex}");
            
            // A failed move is logged and swallowed, so Execute gets no signal about whether the
            // backup exists.
            try
            {
                DirectoryHelper.Move(CurrentDirPath, destPath);
            }
            catch(Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
            LogHelper.Info("move complete soruce=" + CurrentDirPath);
        }
        /// <summary>
        /// 取得 recover 下最大的數字未。
        /// </summary>
        /// <param name="maxIndexFolderName">最大的目錄號碼。</param>
        /// <param name="versionName">目前版本名稱。</param>
        private ushort GetRecoverMaxIndex(out string maxIndexFolderName, out string versionName)
        {
            ushort maxInx = 0;
            maxIndexFolderName = string.Empty;
            versionName = "v1";
            LogHelper.Info("GetRecoverMaxIndex");
            // 判斷是否存在
            if (Directory.Exists(RecoveryDirPath))
            {
                string[] dirs = Directory.GetDirectories(RecoveryDirPath);
                if (dirs.Length == 0)
                {
                    versionName = "v1";
                    maxIndexFolderName = "0";
                    return 0;
                }
                for (int i = 0; i < dirs.Length; i++)
                {
                    // 0001_v1.1.0.2
                    string[] seg = Path.GetFileName(dirs[i]).Split('_');
                    // Names are split on underscore, so "00004_v1_beta" yields index 4 and version
                    // "v1"; names without an underscore are ignored.
                    if (seg == null || seg.Length < 2)
                        continue;

                    ushort inx;
                    // The prefix must parse as a ushort (0 to 65535); non-numeric prefixes are
                    // skipped.
                    if (ushort.TryParse(Path.GetFileName(seg[0]), out inx))
                    {
                        // Only a strictly larger index replaces the best so far, so on equal
                        // indexes the first directory enumerated wins, and index 0 never wins,
                        // leaving a recover folder holding only 00000_x reported as index 0, empty
                        // folder name and version v1.
                        if (maxInx < inx)
                        {
                            maxInx = inx;
                            // This is the full path returned by GetDirectories, not just the
                            // folder name.
                            maxIndexFolderName = dirs[i];
                            versionName = seg[1];
                        }
                    }
                }
            }
            else
            {
                // A missing recover folder is created here so the later move has a parent folder
                // to land in.
                Directory.CreateDirectory(RecoveryDirPath);
                maxInx = 0;
            }
            return maxInx;
        }

        /// <summary>
        /// 執行升級檔案。
        /// </summary>
        /// <param name="updateProgress">更新進度委派。</param>
        private bool CopyUpdatingProgramToCurrent(string srcPath,string targetPath,UpdateProgressDelegate updateProgress)
        {
                
            LogHelper.Info("CopyUpdatingProgramToCurrent srcProgramPath=" + srcPath+" ");
            // The source's total size is the progress denominator; copiedSize starts at zero on
            // every call, so progress restarts for each stage rather than spanning the whole
            // update.
            double totalSize = DirectoryHelper.GetDirectorySize(srcPath);
            double copiedSize=0;
            try
            {
               return  DirectoryHelper.Copy(srcPath, targetPath, totalSize, ref copiedSize, updateProgress, null);
            }
            catch (Exception ex)
            {
                // Exceptions are logged as warnings and turned into false, which makes Execute
                // stop at this stage.
                LogHelper.Warn("CopyUpdatingProgramToCurrent failde," + ex.Message+" ");
                return false;
            }
        }

        /// <summary>
        /// 格式化前置文字。
        /// </summary>
        private static string FormatPrefixText(ushort prefix)
        {
            // Pads to five digits, so 4 becomes "00004" and 255 becomes "00255", which keeps
            // backup names in numeric order when sorted as text and lets GetRecoverMaxIndex parse
            // them back.
            return string.Format("{0:00000}", prefix);
        }

        #endregion
    }
}
