using System.Collections.Concurrent;
using Obdalio.Comm.Server;

namespace Remote.Tests
{
    class FakeClient : IClient
    {
        /// <summary>
        /// A BlockingCollection, so tests can wait with Take or TryTake for answers sent from
        /// another thread.
        /// </summary>
        public BlockingCollection<string> Sent { get; } = new BlockingCollection<string>();
        public string Name => "fake";
        public void Send(string message) => Sent.Add(message);
    }

    class FakeRequest : IRequest
    {
        public FakeRequest(string message, IClient client = null)
        {
            Message = message;
            Client = client;
        }
        public string Message { get; }
        public IClient Client { get; }
        /// <summary>
        /// A request built without a client drops what is sent to it.
        /// </summary>
        public void Send(string message) => Client?.Send(message);
    }
}
