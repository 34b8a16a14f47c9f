/*
 * Publisher over an NNG pub socket: it listens on a URI and sends frames built by
 * NngPubSubCommMsg, with each method returning the wrapper's int result code.
 */
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class Pub
    {
        private PubSocket pubSocket = new PubSocket();
        public int PubListen(string pubURI) => pubSocket.Listen(pubURI);
        public int PubSend<T>(Common.Topic topic, T model, Common.SerializeType serializeType = Common.SerializeType.Json)
        {
            var serialize = (byte)serializeType;
            var bytes = Common.CommonMethod.SerializeByType(serializeType, model);
            // HeaderLen 1 makes the receiving split place the payload directly after the flag
            // byte.
            var msg = new ZALVOTRA.NngComm.CommMsg.NngPubSubCommMsg(1, serialize, topic.ToString(), bytes);
            return PubSend(msg);
        }
        public int PubSend(ZALVOTRA.NngComm.CommMsg.NngPubSubCommMsg msg) => pubSocket.SendBytes(msg.ToBytes());
        public int Close() => pubSocket.Close();
    }
}
