using System.Runtime.InteropServices;

namespace Obdalio.OS.Native
{
    /// <summary>
    /// Windows user32 calls. On a system without user32 the calls throw DllNotFoundException.
    /// </summary>
    public static partial class NativeMethods
    {
        public const int WM_COPYDATA = 0x4A;

        /// <summary>
        /// WM_COPYDATA payload; lpData is the text as UTF-16 with its terminating zero, cbData its byte count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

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
            var data = Marshal.StringToHGlobalUni(text);
            try
            {
                var cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = (text.Length + 1) * 2, lpData = data };
                SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }
    }
}
