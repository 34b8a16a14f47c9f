using System.Text.RegularExpressions;
using Obdalio.Core;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Versions read "&lt;model&gt;V&lt;numbers&gt;": two numbers (CDPV08.09) belong to the CST loader,
    /// three to the LIERDA loader, four (DPS-EXV00.00.00.19) to the CST V2 loader. The first number
    /// names the hardware.
    /// </summary>
    public static class PressureModuleVersionHelper
    {
        private static readonly Dictionary<PressureModuleLoaderMode, Regex> VersionPatterns = new Dictionary<PressureModuleLoaderMode, Regex>
        {
            { PressureModuleLoaderMode.CST, new Regex(@"^.*V\d+\.\d+$", RegexOptions.IgnoreCase) },
            { PressureModuleLoaderMode.LIERDA, new Regex(@"^.*V\d+\.\d+\.\d+$", RegexOptions.IgnoreCase) },
            { PressureModuleLoaderMode.CSTV2, new Regex(@"^.*V\d+\.\d+\.\d+\.\d+$", RegexOptions.IgnoreCase) },
        };

        public static bool GetLoaderModeByVersion(XVersion version, out PressureModuleLoaderMode loaderMode)
        {
            foreach (var pattern in VersionPatterns)
            {
                if (pattern.Value.IsMatch(version.Text.Trim()))
                {
                    loaderMode = pattern.Key;
                    return true;
                }
            }
            loaderMode = PressureModuleLoaderMode.CSTV2;
            return false;
        }

        /// <summary>
        /// Firmware files sit in modules\&lt;loader mode&gt;, e.g. modules\CSTV2.
        /// </summary>
        public static string GetFirmwareDirectoryNameByLoaderMode(PressureModuleLoaderMode loaderMode)
        {
            return loaderMode.ToString();
        }

        public static XVersion GetHardwareFromFirmware(XVersion firmwareVersion)
        {
            return new XVersion(firmwareVersion.Major.ToString());
        }

        /// <summary>
        /// The file's name without extension when it is a version of the loader's form, e.g.
        /// "DPS-EXV00.00.00.20.bin" gives "DPS-EXV00.00.00.20"; otherwise empty.
        /// </summary>
        public static string GetVersionFromFile(string file, PressureModuleLoaderMode loaderMode)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(file);
            return VersionPatterns[loaderMode].IsMatch(name) ? name : string.Empty;
        }
    }
}
