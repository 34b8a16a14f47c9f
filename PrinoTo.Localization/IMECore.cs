using System.Runtime.InteropServices;

namespace PrinoTo.Localization
{
    /// <summary>
    /// The Chinese input method engine (native ImeCore.dll, shipped under resources/ime): word
    /// libraries, one conversion context, keys in, composition / candidates / result out. Strings
    /// come back as pointers to UTF-16 text owned by the engine.
    /// </summary>
    public static class IMECore
    {
        private const string Dll = "ImeCore.dll";

        [DllImport(Dll, CharSet = CharSet.Unicode)]
        public static extern void ImeSetWordLibraryRootDirectory(char[] path);

        [DllImport(Dll)]
        public static extern bool ImeLoadResources();

        [DllImport(Dll)]
        public static extern IntPtr ImeCreateContext();

        [DllImport(Dll)]
        public static extern void ImeResetContext(IntPtr context);

        [DllImport(Dll, CharSet = CharSet.Unicode)]
        public static extern bool ImeProcessKeyEx(IntPtr context, int virtualKey, int scanCode, char key);

        [DllImport(Dll)]
        public static extern int ImeGetInputStringLength(IntPtr context);

        [DllImport(Dll)]
        public static extern IntPtr ImeGetComposeString(IntPtr context);

        [DllImport(Dll)]
        public static extern int ImeGetCandidateCount(IntPtr context);

        [DllImport(Dll, CharSet = CharSet.Unicode)]
        public static extern bool ImeGetCandidateString(IntPtr context, int index, [Out] char[] buffer, int length);

        [DllImport(Dll)]
        public static extern bool ImeSelectCandidate(IntPtr context, int index, int candidateCount);

        [DllImport(Dll)]
        public static extern IntPtr ImeGetResultString(IntPtr context);
    }
}
