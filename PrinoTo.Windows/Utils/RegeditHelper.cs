using Microsoft.Win32;

namespace PrinoTo.Utils
{
    /// <summary>
    /// The registry check 003 uses. 008's RegeditHelper (same namespace) is built only into the net48
    /// StartUpDeskTop program: it names RegistryHive.DynData, which .NET does not have.
    /// </summary>
    public class RegeditHelper
    {
        /// <summary>
        /// True when the subkey exists under the base key; the base key is closed afterwards.
        /// </summary>
        public static bool IsRegeditItemExist(RegistryKey baseDir, string chlidItemDir)
        {
            bool result;
            using (RegistryKey sub = baseDir.OpenSubKey(chlidItemDir))
            {
                result = sub != null;
            }
            baseDir.Close();
            return result;
        }
    }
}
