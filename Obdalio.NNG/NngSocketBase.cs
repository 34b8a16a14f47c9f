using System.Runtime.InteropServices;
using System.Text;

namespace Obdalio.NNG
{
    /// <summary>
    /// Common part of the six socket classes: the nng socket opened by each protocol's open call.
    /// </summary>
    public abstract class NngSocketBase
    {
        public nng_socket socket;

        protected NngSocketBase(int openResult)
        {
            NNG.NNGCheck(openResult);
        }

        public int Dial(string url) => NNG.nng_dial(socket, NNG.CString(url), IntPtr.Zero, 0);
        public int Listen(string url) => NNG.nng_listen(socket, NNG.CString(url), IntPtr.Zero, 0);
        public int SendBytes(byte[] data) => NNG.nng_send(socket, data, (UIntPtr)data.Length, 0);

        /// <summary>
        /// Blocks until a message arrives (or the receive timeout passes); data is null on a non-zero result.
        /// </summary>
        public int ReceiveBytes(out byte[] data)
        {
            data = null;
            var result = NNG.nng_recv(socket, out var ptr, out var size, NNG.NNG_FLAG_ALLOC);
            if (result != 0)
                return result;
            data = new byte[(int)size];
            Marshal.Copy(ptr, data, 0, data.Length);
            NNG.nng_free(ptr, size);
            return result;
        }

        public int Close() => NNG.nng_close(socket);
    }

    public class ReqSocket : NngSocketBase
    {
        public ReqSocket() : base(NNG.nng_req0_open(out var s)) { socket = s; }
    }

    public class RepSocket : NngSocketBase
    {
        public RepSocket() : base(NNG.nng_rep0_open(out var s)) { socket = s; }
    }

    public class PubSocket : NngSocketBase
    {
        public PubSocket() : base(NNG.nng_pub0_open(out var s)) { socket = s; }
    }

    public class SubSocket : NngSocketBase
    {
        public SubSocket() : base(NNG.nng_sub0_open(out var s)) { socket = s; }

        public int Subscribe(string prefix) => SetPrefix("sub:subscribe", prefix);
        public int Unsubscribe(string prefix) => SetPrefix("sub:unsubscribe", prefix);

        private int SetPrefix(string option, string prefix)
        {
            var value = Encoding.UTF8.GetBytes(prefix);
            return NNG.nng_socket_set(socket, NNG.CString(option), value, (UIntPtr)value.Length);
        }
    }

    public class SurveyorSocket : NngSocketBase
    {
        public SurveyorSocket() : base(NNG.nng_surveyor0_open(out var s)) { socket = s; }
    }

    public class RespondentSocket : NngSocketBase
    {
        public RespondentSocket() : base(NNG.nng_respondent0_open(out var s)) { socket = s; }
    }
}
