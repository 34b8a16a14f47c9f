/*
 * Reply side of a request/reply pair: it listens, receives a request frame, and answers with a
 * frame carrying a method name and payload. The NNG rep socket expects each receive to be followed
 * by exactly one send.
 */
using System;
using System.Text;
using Obdalio.NNG;
namespace ZALVOTRA.NngComm.Protocols
{
    public class Rep
    {
        private RepSocket repSocket = new RepSocket();
        public int RepListen(string repURI) => repSocket.Listen(repURI);
        public int RepSend(ZALVOTRA.NngComm.CommMsg.NngCommMsg msg) => repSocket.SendBytes(msg.ToBytes());
        public int RepSend<T>(Common.MethodName methodName, T model, Common.SerializeType serializeType = Common.SerializeType.Json)
        {
            // The length byte is the name's UTF-8 size plus one to cover the flag byte; names
            // longer than 254 bytes make Convert.ToByte throw.
            var methodNameLen = Convert.ToByte(Encoding.UTF8.GetBytes(methodName.ToString()).Length + 1);
            var serialize = (byte)serializeType;
            var bytes = Common.CommonMethod.SerializeByType(serializeType, model);
            var msgReq = new ZALVOTRA.NngComm.CommMsg.NngCommMsg(methodNameLen, serialize, methodName.ToString(), bytes);
            return RepSend(msgReq);
        }

        public int RepRecv(ref ZALVOTRA.NngComm.CommMsg.NngCommMsg msg)
        {
            byte[]? recvbytes = null;
            var recv = repSocket.ReceiveBytes(out recvbytes);
            // On a nonzero code, msg is left as it was passed in.
            if (recv != 0)
                return recv;
            msg = ZALVOTRA.NngComm.CommMsg.NngCommMsg.ToNngCommMessage(recvbytes);
            return recv;
        }

        public int Close() => repSocket.Close();
    }
}
