namespace Obdalio.Comm.Server
{
    /// <summary>
    /// One connected peer of a server (a TCP connection, a UDP sender or the serial port).
    /// </summary>
    public interface IClient
    {
        string Name { get; }
        void Send(string message);
    }
}
