using System.Security.AccessControl;
using System.Security.Principal;

namespace PrinoTo.Utils
{
    public static class FileSysHelper
    {
        /// <summary>
        /// Gives every user full control of the folder, inherited by its files and subfolders.
        /// </summary>
        public static void AddSecurityControll2Folder(string dirPath)
        {
            var directory = new DirectoryInfo(dirPath);
            DirectorySecurity security = directory.GetAccessControl();
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            security.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        public static void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Total size in bytes of every file under the folder.
        /// </summary>
        public static double GetDirectorySize(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                return 0;
            return new DirectoryInfo(dirPath).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => (double)f.Length);
        }

        /// <summary>
        /// Deletes the folder's files one by one, adding each file's size to currentLength and
        /// reporting percent(totalLength, currentLength), then the folder itself. False when cancelled.
        /// </summary>
        public static bool DirectoryDelete(string dirPath, double totalLength, ref double currentLength,
            Func<double, double, double> percent, CancellationTokenSource cancellation)
        {
            foreach (string file in Directory.GetFiles(dirPath))
            {
                if (cancellation != null && cancellation.IsCancellationRequested)
                    return false;
                double length = new FileInfo(file).Length;
                DeleteFile(file);
                currentLength += length;
                percent?.Invoke(totalLength, currentLength);
            }
            foreach (string dir in Directory.GetDirectories(dirPath))
            {
                if (!DirectoryDelete(dir, totalLength, ref currentLength, percent, cancellation))
                    return false;
            }
            Directory.Delete(dirPath, false);
            return true;
        }

        /// <summary>
        /// Copies the file block by block, reporting percent(file length, bytes copied). When
        /// cancelled the partial copy is removed and the result is false.
        /// </summary>
        public static bool FileCopy(string sourceFile, string destFile, Func<double, double, double> percent, CancellationTokenSource cancellation)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destFile)));
            byte[] buffer = new byte[81920];
            bool cancelled = false;
            using (FileStream input = File.OpenRead(sourceFile))
            using (FileStream output = File.Create(destFile))
            {
                double total = input.Length;
                double done = 0;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (cancellation != null && cancellation.IsCancellationRequested)
                    {
                        cancelled = true;
                        break;
                    }
                    output.Write(buffer, 0, read);
                    done += read;
                    percent?.Invoke(total, done);
                }
            }
            if (cancelled)
                File.Delete(destFile);
            return !cancelled;
        }
    }
}
