/*
 * Names the transports a device can use and holds the chosen one, with an address and port added
 * for network connections.
 */
namespace PrinoTo.Devices.Common
{
    public enum CommunicationType
    {
        Network = 0,
        USB = 1,
        Serial = 2,
    }

    /// <summary>
    /// How a device is reached.
    /// </summary>
    public class CommConfig
    {
        public CommunicationType CommType { get; set; }
    }

    public class NetworkCommConfig : CommConfig
    {
        public string IPAddress { get; set; }

        public int Port { get; set; }
    }
}
