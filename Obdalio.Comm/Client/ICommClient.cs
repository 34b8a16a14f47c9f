namespace Obdalio.Comm.Client
{
    /// <summary>
    /// A byte link (serial port or none) that the dispatchers and loaders talk through.
    /// </summary>
    public interface ICommClient
    {
        string Name { get; }

        bool IsOpen { get; }

        /// <summary>
        /// Bytes waiting to be read; 0 while the link is closed.
        /// </summary>
        int Available { get; }

        bool Connect();

        void Disconnect();

        bool Send(byte[] buffer);

        bool Send(byte[] buffer, int offset, int size);

        bool Send(string text);

        int Receive(byte[] buffer);

        int Receive(byte[] buffer, int offset, int size);

        /// <summary>
        /// One byte, or -1 when nothing could be read.
        /// </summary>
        int ReceiveByte();

        void DiscardInputBuffer();

        void DiscardOutputBuffer();
    }
}
