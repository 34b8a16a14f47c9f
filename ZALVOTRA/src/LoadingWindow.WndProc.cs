using System;
using System.Runtime.InteropServices;
using Obdalio.OS.Native.Structures;

namespace ZALVOTRA
{
    public partial class LoadingWindow
    {
        /// <summary>
        /// Commands the backend sends to this window (found by its title) with WM_COPYDATA:
        /// RESTART restarts the programs, EXIT ends them, PROCESSLOGOTRUE / PROCESSLOGOFALSE show
        /// the loading animation or let it give way to the logo.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_COPYDATA)
            {
                return IntPtr.Zero;
            }
            string command = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam).lpData;
            switch (command)
            {
                case "RESTART":
                    ResetLogo();
                    StartupManager.Restart();
                    break;
                case "EXIT":
                    StartupManager.Exit(false, false);
                    break;
                case "PROCESSLOGOTRUE":
                    ShowLoadingProgressImage(true);
                    break;
                case "PROCESSLOGOFALSE":
                    ShowLoadingProgressImage(false);
                    break;
                default:
                    return IntPtr.Zero;
            }
            handled = true;
            return IntPtr.Zero;
        }
    }
}
