/*
 * Describes one child program to launch: a name, an executable path resolved against the
 * application base when relative, a launch delay in milliseconds, and a flag marking the UI
 * program.
 */
using System;
using System.IO;

namespace ZALVOTRA
{
    internal class StartupItem
    {
        public string Name { get; private set; }
        public string FilePath { get; private set; }
        public int WaitTimeMilliseconds { get; private set; }
        public bool IsUI { get; private set; }

        public StartupItem(string name, string filePath, int waitTimeMilliseconds)
            : this(name, filePath, waitTimeMilliseconds, false)
        {
        }

        public StartupItem(string name, string filePath, int waitTimeMilliseconds, bool isUI)
        {
            Name = name;

            // A colon marks an absolute path. Otherwise a value such as bll\ZALVOTRA.BLL.exe
            // becomes ApplicationBase\bll\ZALVOTRA.BLL.exe. Null or empty input yields an empty
            // path, which File.Exists rejects, so the launcher logs that item as missing.
            if (!string.IsNullOrEmpty(filePath))
            {
                // 绝对路径包含 ':' (如: C:\xx\xx.exe), 否则就是相对路径
                if (filePath.Contains(':'))
                    FilePath = filePath;
                else
                    FilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase ?? string.Empty, filePath);
            }
            else
            {
                FilePath = string.Empty;
            }

            WaitTimeMilliseconds = waitTimeMilliseconds;
            IsUI = isUI;
        }
    }
}
