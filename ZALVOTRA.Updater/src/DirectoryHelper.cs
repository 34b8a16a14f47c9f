using PrinoTo.Utils;
using ZALVOTRA.Updater.Update;

namespace ZALVOTRA.Updater
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Empties directory except the entry keepPath (a full path or a name inside it).
        /// </summary>
        public static void Delete(string directory, string keepPath)
        {
            if (!Directory.Exists(directory))
                return;
            string keep = Path.GetFullPath(Path.Combine(directory, keepPath));
            foreach (var dir in Directory.GetDirectories(directory))
            {
                if (Path.GetFullPath(dir) != keep)
                    Directory.Delete(dir, true);
            }
            foreach (var file in Directory.GetFiles(directory))
            {
                if (Path.GetFullPath(file) != keep)
                    File.Delete(file);
            }
        }

        public static void Move(string sourcePath, string destPath)
        {
            string parent = Path.GetDirectoryName(destPath);
            if (!string.IsNullOrEmpty(parent))
                Directory.CreateDirectory(parent);
            Directory.Move(sourcePath, destPath);
        }

        /// <summary>
        /// Total bytes of all files below path; 0 when it does not exist.
        /// </summary>
        public static double GetDirectorySize(string path)
        {
            return FileSysHelper.GetDirectorySize(path);
        }

        public static bool Copy(string sourcePath, string destPath)
        {
            double copiedSize = 0;
            return Copy(sourcePath, destPath, GetDirectorySize(sourcePath), ref copiedSize, null, null);
        }

        /// <summary>
        /// Copies the tree below sourcePath over destPath, overwriting files. After each file,
        /// copiedSize grows by its length and updateProgress gets (totalSize, copiedSize);
        /// updateInfo gets each file's name.
        /// </summary>
        public static bool Copy(string sourcePath, string destPath, double totalSize, ref double copiedSize, UpdateProgressDelegate updateProgress, UpdateSimpleInfoDelegate updateInfo)
        {
            if (!Directory.Exists(sourcePath))
                return false;
            Directory.CreateDirectory(destPath);
            foreach (var file in Directory.GetFiles(sourcePath))
            {
                updateInfo?.Invoke(Path.GetFileName(file));
                File.Copy(file, Path.Combine(destPath, Path.GetFileName(file)), true);
                copiedSize += new FileInfo(file).Length;
                updateProgress?.Invoke(totalSize, copiedSize);
            }
            foreach (var dir in Directory.GetDirectories(sourcePath))
            {
                if (!Copy(dir, Path.Combine(destPath, Path.GetFileName(dir)), totalSize, ref copiedSize, updateProgress, updateInfo))
                    return false;
            }
            return true;
        }
    }
}
