/*
 * Static helpers for the tool's companion processes. They kill the splash, shell or main program
 * by process name, ask the loading window to exit through a WM_COPYDATA message, and start or
 * detect the main program. There is also a deep copy done through XML serialization. Each Kill
 * method acts on the first process whose name matches and waits for it to end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Serialization;
using Obdalio.OS;
using Obdalio.OS.Native;
using Obdalio.OS.Native.Structures;
using System.Windows;
using System.Runtime.Versioning;
using Obdalio.Platform.Aaeon;

namespace ZALVOTRA.ShutdownTool
{
    public class ShutdownToolHelper
    {
        public const string LanguageFileFormat = @"lang";
        public const string ResourceFileFormat = @"resx";
        public const string MainProgramName = @"ZALVOTRA";
        public const string StartScreenProgramName = @"PrinoTo.StartupScreen";
        public const string EshellProgramName = @"eshell";


        //用于WM_COPYDATA消息
        public const int WM_COPYDATA = 0x004A;


        //动态库名
        public const string DLL_User32 = "user32.dll";


        [DllImport(DLL_User32, SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        [DllImport(DLL_User32, SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);


        /// <summary>
        /// Returns true both when a matching process was killed and when none was running, and
        /// false only when Kill or WaitForExit throws. Only the first match is killed, so any
        /// second copy keeps running.
        /// </summary>
        public static bool KillStartScreenProgram()
        {
            Process[] processList = Process.GetProcesses();
            foreach (Process process in processList)
            {
                if (process.ProcessName == StartScreenProgramName)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                        return true;

                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern as KillStartScreenProgram, matched on the eshell process name.
        /// </summary>
        public static bool KillEshellProgram()
        {
            Process[] processList = Process.GetProcesses();
            foreach (Process process in processList)
            {
                if (process.ProcessName == EshellProgramName)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                        return true;

                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Same pattern again, for the process named ZALVOTRA. App's startup does not call it.
        /// </summary>
        public static bool KillMainProgram()
        {
            Process[] processList = Process.GetProcesses();
            foreach (Process process in processList)
            {
                if (process.ProcessName == MainProgramName)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                        return true;

                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Passes the exit request for ZALVOTRA to ApplicationExitWatcher and returns its result.
        /// App uses this when KillLoadingProgram returns false.
        /// </summary>
        public static bool KillLoadingProgramWithNotify() {

            return ApplicationExitWatcher.NotifyAppExit("ZALVOTRA");
        }

        /// <summary>
        /// Finds the loading window by its exact title and sends it the text EXIT in a
        /// COPYDATASTRUCT. Returns false when no window has that title.
        /// </summary>
        public static bool KillLoadingProgram()
        {
            string windowTitle = "ZALVOTRALoadingWindow";
            var CmdMsg = "EXIT";
            var wnd = NativeMethods.FindWindow(null, windowTitle);
            if (wnd == IntPtr.Zero)
                return false;

            COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)Convert.ToInt16(0);
            // The length is the text length plus one, which gives 5 for EXIT.
            cds.cbData = CmdMsg.Length + 1;
            cds.lpData = CmdMsg;

            // The struct is copied into unmanaged memory because SendMessage takes its address as
            // lParam.
            IntPtr bufferPtr = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            Marshal.StructureToPtr(cds, bufferPtr, false);

            // SendMessage waits until the target window has handled the message. A return value of
            // 0 counts as success.
            var ret = SendMessage(wnd, WM_COPYDATA, 0, bufferPtr);
            return ret == 0;
        }

        /// <summary>
        /// Starts ZALVOTRA.exe in path, using path as the working directory. Any start failure
        /// is shown in a message box, and the method then waits 1000 ms.
        /// </summary>
        public static void StartMainProgram(string path)
        {

            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.FileName = Path.Combine(path, @"ZALVOTRA.exe");
                    p.StartInfo.WorkingDirectory = path;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex?.ToString() ?? "");
            }
            Thread.Sleep(1000);

        }
        /// <summary>
        /// True when at least one process named ZALVOTRA exists.
        /// </summary>
        public static bool CheckMainProgram()
        {
            if (Process.GetProcessesByName(MainProgramName).Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies by serializing obj to XML in memory and reading it back. T must therefore be
        /// usable by XmlSerializer, and only the members it serializes carry over to the copy.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // Rewinds the stream so Deserialize reads from the start of what was just written.
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }
    }
}
