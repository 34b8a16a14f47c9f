using System.Diagnostics;

namespace PrinoTo.Utils
{
    /// <summary>
    /// Runs command lines and programs without a window and reports their error output.
    /// </summary>
    public static class CMDHelper
    {
        /// <summary>
        /// Runs the command line through cmd.exe /c. True when it exits with 0; errorStr is what it
        /// wrote to standard error.
        /// </summary>
        public static bool ExecuteCmd(string cmd, out string errorStr)
        {
            return Run("cmd.exe", "/c " + cmd, out errorStr);
        }

        /// <summary>
        /// Runs the program with the arguments. True when it exits with 0; msg is its error output,
        /// or its standard output when there is none.
        /// </summary>
        public static bool RunExternalExe(string exePath, out string msg, string arguments = "")
        {
            if (!File.Exists(exePath))
            {
                msg = "File not found: " + exePath;
                return false;
            }
            return Run(exePath, arguments, out msg);
        }

        private static bool Run(string fileName, string arguments, out string message)
        {
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(startInfo))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                message = string.IsNullOrEmpty(error) && process.ExitCode != 0 ? output.Result : error;
                return process.ExitCode == 0;
            }
        }
    }
}
