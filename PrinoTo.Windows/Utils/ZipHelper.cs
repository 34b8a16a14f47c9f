/*
 * Extracts zip archives with SharpZipLib. UnZip hands the whole job to FastZip, while
 * UnZipWithPercent walks the entries itself so it can report progress and stop on cancellation.
 * Progress is counted in uncompressed bytes, against a total summed from every entry's declared
 * size before anything is extracted.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace PrinoTo.Utils
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts the whole archive into the folder, creating it, overwriting files.
        /// </summary>
        public static void UnZip(string zipFile, string targetDirectory)
        {
            new FastZip().ExtractZip(zipFile, targetDirectory, null);
        }

        /// <summary>
        /// Extracts the (optionally password-protected) archive into the folder, reporting
        /// percent(total bytes, bytes written so far) after every block. Stops and returns false when
        /// the token is cancelled; existing files are kept unless overwrite is set.
        /// </summary>
        public static bool UnZipWithPercent(string zipFile, string targetDirectory, string password, bool overwrite,
            Func<double, double, double> percent, CancellationTokenSource cancellation)
        {
            using (var zip = new ZipFile(zipFile))
            {
                if (!string.IsNullOrEmpty(password))
                    zip.Password = password;
                // The total is the sum of the uncompressed entry sizes. Example: entries of 100
                // and 300 bytes give 400, so after the first file is fully written the callback
                // receives (400, 100).
                double total = zip.Cast<ZipEntry>().Sum(e => (double)e.Size);
                double done = 0;
                byte[] buffer = new byte[81920];
                string root = Path.GetFullPath(targetDirectory);
                foreach (ZipEntry entry in zip)
                {
                    if (cancellation != null && cancellation.IsCancellationRequested)
                        return false;
                    string path = Path.Combine(root, entry.Name);
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    if (File.Exists(path) && !overwrite)
                    {
                        // A kept file still adds its full size, so progress reaches the total even
                        // when nothing is rewritten.
                        done += entry.Size;
                        percent?.Invoke(total, done);
                        continue;
                    }
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(path))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            // Cancellation is checked for each block as well as each entry, so a
                            // large entry can stop part-way. The using blocks close the partly
                            // written file, and it stays on disk.
                            if (cancellation != null && cancellation.IsCancellationRequested)
                                return false;
                            output.Write(buffer, 0, read);
                            done += read;
                            percent?.Invoke(total, done);
                        }
                    }
                }
                return true;
            }
        }
    }
}
