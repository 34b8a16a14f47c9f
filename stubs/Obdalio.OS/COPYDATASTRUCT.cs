// Stand-in for Obdalio.OS.Native.Structures.COPYDATASTRUCT, the user32 WM_COPYDATA payload layout.
using System.Runtime.InteropServices;

namespace Obdalio.OS.Native.Structures
{
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
