using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Ascii
{
    /// <summary>
    /// A reply line. A normal response starts with the addressed device's "&lt;address&gt;:" and
    /// Data is the rest of the line; any other line is kept whole in Data.
    /// </summary>
    public class AsciiResponse : IResponse
    {
        public bool IsNormalResponse { get; private set; }

        /// <summary>
        /// Keeps the line end ("\r\n") as received.
        /// </summary>
        public string Data { get; private set; }

        public AsciiResponse(byte address, string line)
        {
            string prefix = address + ":";
            IsNormalResponse = line.StartsWith(prefix, StringComparison.Ordinal);
            Data = IsNormalResponse ? line.Substring(prefix.Length) : line;
        }

        public static bool IsNullOrNotNormalResponse(AsciiResponse response)
        {
            return response == null || !response.IsNormalResponse;
        }
    }
}
