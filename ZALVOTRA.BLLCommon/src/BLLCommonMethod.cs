using Obdalio.OS.Native;

namespace ZALVOTRA.BLLCommon
{
    /// <summary>
    /// Sends text commands to the window titled "ZALVOTRALoadingWindow"; each method returns whether
    /// the message was delivered, so false means that window was not reached.
    /// </summary>
    public class BLLCommonMethod
    {
        public static bool RestartZALVOTRA()
        {
            return NativeMethods.SendCopyData(null, "ZALVOTRALoadingWindow", "RESTART");
        }

        public static bool ExitZALVOTRA()
        {
            return NativeMethods.SendCopyData(null, "ZALVOTRALoadingWindow", "EXIT");
        }

        public static bool SetProcessLogo(bool isShow)
        {
            // The flag only chooses between two fixed command strings.
            if (isShow)
            {
                return NativeMethods.SendCopyData(null, "ZALVOTRALoadingWindow", "PROCESSLOGOTRUE");
            }
            else
            {
                return NativeMethods.SendCopyData(null, "ZALVOTRALoadingWindow", "PROCESSLOGOFALSE");
            }
        }  
    }
}
