using Obdalio.Comm.Server;

namespace Paros745.Protocol
{
    /// <summary>
    /// One Paros 745 command frame "*ttssCC[=param]": tt the target (device) address, ss the
    /// source (host) address, CC the two-letter command.
    /// </summary>
    public class CommandRequest
    {
        /// <summary>
        /// Set by EW; handlers write only while it is set.
        /// </summary>
        public static bool IsEnableWrite { get; set; }

        public CommandRequest(IRequest request, string targetAddress, string sourseAddress, string param)
        {
            Request = request;
            TargetAddress = targetAddress;
            SourseAddress = sourseAddress;
            Param = param;
        }

        public IRequest Request { get; }
        public string TargetAddress { get; }
        public string SourseAddress { get; }
        public string Param { get; }
    }
}
