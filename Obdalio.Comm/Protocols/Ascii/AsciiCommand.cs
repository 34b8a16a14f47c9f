using System.Text;
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// "&lt;address&gt;:&lt;text&gt;\r\n", for example "129:R:SPRC:01\r\n"; the reply is one line
    /// ended by '\n'.
    /// </summary>
    public class AsciiCommand : ICommand
    {
        public byte Address { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// True when the command travels inside a proxy frame of a controller
        /// (AsciiWithCppiProxyDispatcher) rather than straight to the device.
        /// </summary>
        public bool IsProxied { get; private set; }

        public byte[] Telegram { get; private set; }

        public AsciiCommand(byte address, string text, bool isProxied)
        {
            Address = address;
            Text = text;
            IsProxied = isProxied;
            Telegram = Encoding.ASCII.GetBytes(address + ":" + text + "\r\n");
        }

        public IResponse Parse(List<byte> received, IPolicy policy)
        {
            int end = received.IndexOf((byte)'\n');
            if (end < 0)
                return null;
            return new AsciiResponse(Address, Encoding.ASCII.GetString(received.ToArray(), 0, end + 1));
        }
    }
}
