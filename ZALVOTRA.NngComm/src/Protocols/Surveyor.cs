/*
 * Surveyor side: it listens, broadcasts a survey frame, then collects replies one SurveyorRecv
 * call at a time until the survey window set by SetSurveyTime closes.
 */
using System;
using System.Text;
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class Surveyor
    {
        private SurveyorSocket surveyorSocket = new SurveyorSocket();
        public int SurveyorListen(string uri) => surveyorSocket.Listen(uri);
        public int SurveyorSend(ZALVOTRA.NngComm.CommMsg.NngCommMsg msg) => surveyorSocket.SendBytes(msg.ToBytes());
        public int SurveyorSend<T>(Common.MethodName methodName, T model, Common.SerializeType serializeType = Common.SerializeType.Json)
        {
            // The length byte counts the name bytes plus the flag byte.
            var methodNameLen = Convert.ToByte(Encoding.UTF8.GetBytes(methodName.ToString()).Length + 1);
            var serialize = (byte)serializeType;
            var bytes = Common.CommonMethod.SerializeByType(serializeType, model);
            var msgReq = new ZALVOTRA.NngComm.CommMsg.NngCommMsg(methodNameLen, serialize, methodName.ToString(), bytes);
            return SurveyorSend(msgReq);
        }
        public int SurveyorRecv(ref ZALVOTRA.NngComm.CommMsg.NngCommMsg msg)
        {
            byte[]? recvbytes = null;
            var recv = surveyorSocket.ReceiveBytes(out recvbytes);
            // Nonzero codes, including the one returned once the survey window has ended, leave
            // msg unchanged.
            if (recv != 0)
                return recv;
            msg = ZALVOTRA.NngComm.CommMsg.NngCommMsg.ToNngCommMessage(recvbytes);
            return recv;
        }

        public int Close() => surveyorSocket.Close();
        /// <summary>
        /// Survey window in milliseconds; replies that arrive later are not delivered.
        /// </summary>
        public int SetSurveyTime(int time) => Obdalio.NNG.NNG.nng_socket_set_ms(surveyorSocket.socket, "surveyor:survey-time", time);
    }
}
