/*
 * Describes one channel module and formats it as one updater argument.
 */
namespace PrinoTo.Configuration
{
    /// <summary>
    /// 通道模块版本信息, handed to the updater as "CHn={FW:version,COM:port,SN:serial}".
    /// </summary>
    public class ChannelModuleInfo
    {
        public string ChannelName { get; set; }
        public string ChannelVersion { get; set; }
        public string COM { get; set; }
        public string SN { get; set; }

        public override string ToString()
        {
            // Doubled braces emit literal braces, so CH1 with version 1.2 on COM3 and serial 7
            // gives "CH1={FW:1.2,COM:COM3,SN:7}".
            return $"{ChannelName}={{FW:{ChannelVersion},COM:{COM},SN:{SN}}}";
        }
    }
}
