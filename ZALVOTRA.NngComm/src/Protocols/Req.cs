/*
 * Request side: it dials a URI, sends a request frame, waits for the reply through RepRecv, and
 * exposes NNG timing options in milliseconds.
 */
using System;
using System.Text;
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class Req
    {
        private ReqSocket reqSocket = new ReqSocket();
        public int ReqDial(string reqURI) => reqSocket.Dial(reqURI);
        public int ReqSend<T>(Common.MethodName methodName, T model, Common.SerializeType serializeType = Common.SerializeType.Json)
        {
            // The flag byte is counted along with the name, so "Ping" gives 5.
            var methodNameLen = Convert.ToByte(Encoding.UTF8.GetBytes(methodName.ToString()).Length + 1);
            var serialize = (byte)serializeType;
            var bytes = Common.CommonMethod.SerializeByType(serializeType, model);
            var msgReq = new ZALVOTRA.NngComm.CommMsg.NngCommMsg(methodNameLen, serialize, methodName.ToString(), bytes);
            return ReqSend(msgReq);
        }
        public int ReqSend(ZALVOTRA.NngComm.CommMsg.NngCommMsg msg) => reqSocket.SendBytes(msg.ToBytes());
        public int RepRecv(ref ZALVOTRA.NngComm.CommMsg.NngCommMsg msg)
        {
            byte[]? recvbytes = null;
            var recv = reqSocket.ReceiveBytes(out recvbytes);
            // A failure leaves msg untouched, so callers must check the code before reading it.
            if (recv != 0)
                return recv;
            msg = ZALVOTRA.NngComm.CommMsg.NngCommMsg.ToNngCommMessage(recvbytes);
            return recv;
        }
        /// <summary>
        /// Sets how long the req socket waits for a reply before sending the request again.
        /// </summary>
        public int SetResendTime(int ms) => Obdalio.NNG.NNG.nng_socket_set_ms(reqSocket.socket, "req:resend-time", ms);
        /// <summary>
        /// Send and receive timeouts make a blocked send or receive give up and return a nonzero
        /// code.
        /// </summary>
        public int SetSendOutTime(int ms) => Obdalio.NNG.NNG.nng_socket_set_ms(reqSocket.socket, "send-timeout", ms);
        public int SetRecvOutTime(int ms) => Obdalio.NNG.NNG.nng_socket_set_ms(reqSocket.socket, "recv-timeout", ms);
        public int Close() => reqSocket.Close();
    }
}
