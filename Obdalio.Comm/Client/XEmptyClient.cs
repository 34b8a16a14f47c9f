namespace Obdalio.Comm.Client
{
    /// <summary>
    /// A client bound to nothing: it never opens, sends nothing and receives nothing.
    /// </summary>
    public class XEmptyClient : ICommClient
    {
        public string Name => string.Empty;

        public bool IsOpen => false;

        public int Available => 0;

        public bool Connect() => false;

        public void Disconnect() { }

        public bool Send(byte[] buffer) => false;

        public bool Send(byte[] buffer, int offset, int size) => false;

        public bool Send(string text) => false;

        public int Receive(byte[] buffer) => 0;

        public int Receive(byte[] buffer, int offset, int size) => 0;

        /// <summary>
        /// -1 is the interface's value for "nothing could be read".
        /// </summary>
        public int ReceiveByte() => -1;

        public void DiscardInputBuffer() { }

        public void DiscardOutputBuffer() { }
    }
}
