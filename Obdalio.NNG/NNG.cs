using System.Runtime.InteropServices;
using System.Text;

namespace Obdalio.NNG
{
    /// <summary>
    /// nng_socket from nng.h: a struct holding the socket id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct nng_socket
    {
        public uint id;
    }

    /// <summary>
    /// P/Invoke over the native nng library (nng 1.5; libnng.so on Linux, nng.dll on Windows).
    /// </summary>
    public static class NNG
    {
        private const string Lib = "nng";
        internal const int NNG_FLAG_ALLOC = 1;

        [DllImport(Lib)] internal static extern int nng_req0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_rep0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_pub0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_sub0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_surveyor0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_respondent0_open(out nng_socket s);
        [DllImport(Lib)] internal static extern int nng_close(nng_socket s);
        [DllImport(Lib)] internal static extern int nng_dial(nng_socket s, byte[] url, IntPtr dialer, int flags);
        [DllImport(Lib)] internal static extern int nng_listen(nng_socket s, byte[] url, IntPtr listener, int flags);
        [DllImport(Lib)] internal static extern int nng_send(nng_socket s, byte[] data, UIntPtr size, int flags);
        [DllImport(Lib)] internal static extern int nng_recv(nng_socket s, out IntPtr data, out UIntPtr size, int flags);
        [DllImport(Lib)] internal static extern void nng_free(IntPtr ptr, UIntPtr size);
        [DllImport(Lib)] internal static extern int nng_socket_set(nng_socket s, byte[] name, byte[] value, UIntPtr size);
        [DllImport(Lib)] private static extern int nng_socket_set_ms(nng_socket s, byte[] name, int duration);
        [DllImport(Lib)] private static extern IntPtr nng_strerror(int err);

        /// <summary>
        /// Sets a duration option (milliseconds, -1 infinite) on the socket; returns the nng result code.
        /// </summary>
        public static int nng_socket_set_ms(nng_socket s, string name, int ms) => nng_socket_set_ms(s, CString(name), ms);

        /// <summary>
        /// Throws when an nng call returned a non-zero result code.
        /// </summary>
        public static void NNGCheck(int result)
        {
            if (result != 0)
                throw new Exception($"NNG error {result}: {Marshal.PtrToStringAnsi(nng_strerror(result))}");
        }

        /// <summary>
        /// Path of the native nng library this process has loaded (from /proc/self/maps), else its name.
        /// </summary>
        public static string GetNngDLLPath()
        {
            nng_strerror(0);
            const string maps = "/proc/self/maps";
            if (File.Exists(maps))
            {
                var line = File.ReadLines(maps).FirstOrDefault(l => l.Contains("/libnng"));
                if (line != null)
                    return line.Substring(line.IndexOf('/'));
            }
            return Lib;
        }

        internal static byte[] CString(string s) => Encoding.UTF8.GetBytes(s + "\0");
    }
}
