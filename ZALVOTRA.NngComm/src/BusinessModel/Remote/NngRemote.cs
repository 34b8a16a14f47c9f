/*
 * Request and reply shapes for a remote command: the request carries one command plus string
 * parameters, and the reply carries a list of string results with the NngReplyMsg status.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Remote
{
    public class NngRemoteRequest
    {
        public NngRemoteRequest()
        {

        }
        public NngRemoteRequest(Common.NngRemoteCommand command)
        {
            Command = command;
        }
        public Common.NngRemoteCommand Command;
        public List<string> CommandParameter = new List<string>();
    }
    public class NngRemoteResponse : NngReplyMsg
    {
        public List<string> ResponseData = new List<string>();
    }
}
