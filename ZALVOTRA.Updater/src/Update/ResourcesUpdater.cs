/*
 * Copies the resources folder of an extracted update over the deployed resources folder in one
 * step, with no backup, stage text or progress reporting.
 */
using PrinoTo.Utils;

namespace ZALVOTRA.Updater.Update
{
    public class ResourcesUpdater : IUpdater
    {
        /// <summary>
        /// 升級 resources 資料夾名稱。
        /// </summary>
        public const string FOLDER_RESOURCES_NAME = "resources";

        public string DestResourcesPath { get; private set; }
        public string SrcResourcesPath { get; private set; }

        public ResourcesUpdater(string deployRootPath,string updatingRootPath)
        {
            // Both roots get a literal backslash before "resources", so they are expected without
            // a trailing separator.
            DestResourcesPath = deployRootPath + "\\resources";
            SrcResourcesPath = updatingRootPath + "\\resources";
        }

        #region IUpdater members

        /// <summary>
        /// No stage title is reported for this updater.
        /// </summary>
        public string Title => string.Empty;

        /// <summary>
        /// 升級 zip 檔案路徑。
        /// </summary>
        public string UpgradeFilePath { get; set; }

        public bool Execute(UpdateSimpleInfoDelegate updateInfo,UpdateProgressDelegate updateProgress)
        {
            // The copy's outcome is not checked and both callbacks are unused, so Execute returns
            // true whenever the copy does not throw.
            DirectoryHelper.Copy(SrcResourcesPath, DestResourcesPath);
            
            return true;
        }

        #endregion
    }
}
