using System.Runtime.InteropServices;
using Obdalio.OS.Native.Structures;

namespace Obdalio.OS.Native
{
    /// <summary>
    /// Windows user32 calls. On a system without user32 the calls throw DllNotFoundException.
    /// </summary>
    public static partial class NativeMethods
    {
        public const int WM_COPYDATA = 0x4A;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Sends text with WM_COPYDATA to the top-level window found by class and/or title (null matches any);
        /// false when no such window exists.
        /// </summary>
        public static bool SendCopyData(string className, string windowName, string text)
        {
            var hWnd = FindWindow(className, windowName);
            if (hWnd == IntPtr.Zero)
                return false;
            var cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = text.Length + 1, lpData = text };
            SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds);
            return true;
        }
    }
}
