using System.Runtime.InteropServices;

namespace Obdalio.OS.Native.Structures
{
    /// <summary>
    /// WM_COPYDATA payload: lpData is the text as ANSI with its terminating zero, cbData its byte count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
