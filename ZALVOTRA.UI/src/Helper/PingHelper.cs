using System.Net.NetworkInformation;

namespace ZALVOTRA.Helper
{
    public static class PingHelper
    {
        /// <summary>
        /// True when the host (name or address) answers one ping within the timeout.
        /// </summary>
        public static bool PingDevice(string host, int timeoutMs = 3000)
        {
            try
            {
                using (var ping = new Ping())
                {
                    return ping.Send(host, timeoutMs).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
