/*
 * Subscriber over an NNG sub socket: it dials a publisher, registers topic filters, and parses
 * each received frame into topic, header and payload.
 */
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class Sub
    {
        private SubSocket subSocket = new SubSocket();
        public int SubDial(string subURI) => subSocket.Dial(subURI);
        public int SubRecv(ref ZALVOTRA.NngComm.CommMsg.NngPubSubCommMsg msg)
        {
            byte[]? recvbytes = null;
            var recv = subSocket.ReceiveBytes(out recvbytes);
            if (recv != 0)
                return recv;
            msg = ZALVOTRA.NngComm.CommMsg.NngPubSubCommMsg.ToNNGPubSubCommMessge(recvbytes);
            return recv;
        }
        /// <summary>
        /// The brackets match the publisher's frame prefix, so subscribing to "A" does not also
        /// catch topic "AB"; Unsubscribe must use the same bracketed form.
        /// </summary>
        public int Subscribe(string topic) => subSocket.Subscribe(string.Concat("[", topic, "]"));
        /// <summary>
        /// An empty prefix matches every message.
        /// </summary>
        public int SubscribeAll() => subSocket.Subscribe(string.Empty);
        public int Unsubscribe(string topic) => subSocket.Unsubscribe(string.Concat("[", topic, "]"));
        public int UnsubscribeAll() => subSocket.Unsubscribe(string.Empty);


        public int Close() => subSocket.Close();
    }
}
