/*
 * Detects whether the Visual C++ 2013 x86 runtime is present and installs it silently from the
 * app's bin folder. IsInstalled2013 first looks for a product key under HKEY_LOCAL_MACHINE. If
 * that key is absent, it falls back to IsAgainInstalled2013, which accepts the runtime when
 * mfc120.dll sits in System32 and its PE optional-header magic marks it 32-bit. Install2013 runs
 * the bundled vcredist_x86.exe through CMDHelper and passes back its result and message.
 */
using System;
using PrinoTo.Configuration;
using System.IO;
using PrinoTo.Framework.AppServices.IPC;
using PrinoTo.Utils;
using Microsoft.Win32;

namespace PrinoTo.Framework.AppServices.DbInstaller
{
    public class VC2013Installer
    {
        public static string VC2013Path
        {
            get
            {
                return System.IO.Path.Combine(PathConfig.Instance.AppBinPath, @"component\vcredist\vcredist_x86.exe");
            }
        }

        /// <summary>
        /// Key path checked under LocalMachine; only its existence matters, not its values.
        /// </summary>
        public static string RegistryDir2013 = @"SOFTWARE\Classes\Installer\Products\21EE4A31AE32173319EEFE3BD6FDFFE3";

        public static bool IsInstalled2013()
        {
            if (RegeditHelper.IsRegeditItemExist(Registry.LocalMachine, RegistryDir2013))
            {
                return true;
            }
            else
            {
                return IsAgainInstalled2013();
            }
        }

        /// <summary>
        /// 判断vc++是否安装并且系统安装了MFC120的dll，并且是32位
        /// </summary>
        /// <returns></returns>
        public static bool IsAgainInstalled2013()
        {
            string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // For a 32-bit process on 64-bit Windows, WOW64 file-system redirection maps this
            // System32 path to SysWOW64.
            string mfc120dllPath = $@"{windowsFolder}\System32\mfc120.dll";
            if (File.Exists(mfc120dllPath)
                && GetPEArchitecture(mfc120dllPath) == 0x10B)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取PE文件的bit位
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns>0x10B 为 32bit,0x20B 为 64bit</returns>
        private static UInt16 GetPEArchitecture(string pFilePath)
        {
            UInt16 architecture = 0;
            try
            {
                // Reads the PE header directly instead of loading the DLL, so a DLL of the wrong
                // bitness can be inspected without failing to load.
                using (FileStream fStream = new FileStream(pFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader bReader = new BinaryReader(fStream))
                    {
                        if (bReader.ReadUInt16() == 23117) //check the MZ signature
                        {
                            // After the 2-byte signature the stream is at offset 2, and 2 + 0x3A =
                            // 0x3C, where the 4-byte offset of the NT header is stored.
                            fStream.Seek(0x3A, SeekOrigin.Current); //seek to e_lfanew.
                            fStream.Seek(bReader.ReadUInt32(), SeekOrigin.Begin); //seek to the start of the NT header.
                            if (bReader.ReadUInt32() == 17744) //check the PE\0\0 signature.
                            {
                                // 20 bytes is the size of the COFF file header that follows the
                                // 4-byte signature, so the next two bytes are the optional
                                // header's magic.
                                fStream.Seek(20, SeekOrigin.Current); //seek past the file header,
                                architecture = bReader.ReadUInt16(); //read the magic number of the optional header.
                            }
                        }
                    }
                }
            }
            catch (Exception ) { } //if any error, return 0


            // Any read or format failure leaves 0, which matches neither magic value, so
            // IsAgainInstalled2013 then reports false.
            return architecture;
        }



        public static bool Install2013(out string msg)
        {
            // The leading space keeps the switches separate from the executable path when the
            // command line is assembled.
            return CMDHelper.RunExternalExe(VC2013Path, out msg, " /quiet /norestart");
        }
    }
}
