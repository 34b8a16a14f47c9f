// Stand-in for Obdalio.OS.Native.NativeMethods (user32 window calls: find a window, send it WM_COPYDATA,
// bring it to the front, show/hide the cursor). Linux has no such windows: no window is ever found, sends
// report false, and the cursor/foreground calls do nothing.
namespace Obdalio.OS.Native
{
    public static class NativeMethods
    {
        public static IntPtr FindWindow(string className, string windowTitle) => IntPtr.Zero;

        public static bool SendCopyData(string className, string windowTitle, string message) => false;

        public static void ForceForegroundWindow(IntPtr handle) { }

        public static int ShowCursor(bool show) => 0;
    }
}
