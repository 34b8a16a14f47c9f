/*
 * Answers surveys: it listens on a URI, receives a survey frame and sends back a reply frame laid
 * out like request/reply messages. The NNG respondent socket can send only after a survey has been
 * received.
 */
using System;
using System.Text;
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class Respondent
    {
        private RespondentSocket respondentSocket = new RespondentSocket();
        public int RespondentListen(string URI) => respondentSocket.Listen(URI);
        /// <summary>
        /// Sends a message that is already framed; the generic overload builds one from a method
        /// name and a model.
        /// </summary>
        public int RespondentSend(ZALVOTRA.NngComm.CommMsg.NngCommMsg msg) => respondentSocket.SendBytes(msg.ToBytes());
        public int RespondentSend<T>(Common.MethodName methodName, T model, Common.SerializeType serializeType = Common.SerializeType.Json)
        {
            // The header length covers the UTF-8 name plus the flag byte.
            var methodNameLen = Convert.ToByte(Encoding.UTF8.GetBytes(methodName.ToString()).Length + 1);
            var serialize = (byte)serializeType;
            var bytes = Common.CommonMethod.SerializeByType(serializeType, model);
            var msgReq = new ZALVOTRA.NngComm.CommMsg.NngCommMsg(methodNameLen, serialize, methodName.ToString(), bytes);
            return RespondentSend(msgReq);
        }
        public int RespondentRecv(ref ZALVOTRA.NngComm.CommMsg.NngCommMsg msg)
        {
            byte[]? recvbytes = null;
            var recv = respondentSocket.ReceiveBytes(out recvbytes);
            // Returns early on failure without touching msg.
            if (recv != 0)
                return recv;
            msg = ZALVOTRA.NngComm.CommMsg.NngCommMsg.ToNngCommMessage(recvbytes);
            return recv;
        }
        public int Close() => respondentSocket.Close();
    }
}
