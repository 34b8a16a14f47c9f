using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Universal
{
    public class iUniversalResponse : IResponse
    {
        /// <summary>
        /// The reply line as ASCII, without its terminator.
        /// </summary>
        public string DataStr { get; private set; }

        public iUniversalResponse(string dataStr)
        {
            DataStr = dataStr;
        }
    }
}
