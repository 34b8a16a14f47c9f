namespace Obdalio.Comm.Server
{
    /// <summary>
    /// One message cut out of a client's data by a protocol; the reply goes back through Client.
    /// </summary>
    public interface IRequest
    {
        string Message { get; }
        IClient Client { get; }
        void Send(string message);
    }
}
