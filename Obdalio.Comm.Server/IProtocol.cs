namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Turns the bytes a client sends into requests, and a reply into the bytes sent back.
    /// </summary>
    public interface IProtocol
    {
        void Receive(IClient client, byte[] data, int offset, int count);
        byte[] Pack(string message);
        void Remove(IClient client);
    }
}
