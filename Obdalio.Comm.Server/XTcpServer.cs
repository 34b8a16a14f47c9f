/*
 * Accepts TCP connections and makes each one a client whose bytes are handed to the current
 * Protocol from its own read task. Replies are packed by Protocol and written to the connection's
 * stream. _Connections is shared by the accept loop, the read tasks and Stop, and every access
 * takes its lock. Stop closes the listener, which ends the accept loop, then closes every open
 * connection, which ends their read loops.
 */
using System.Net;
using System.Net.Sockets;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// TCP listener; every connection is a client whose data goes through the current Protocol.
    /// </summary>
    public class XTcpServer
    {
        readonly int _Port;
        TcpListener _Listener;
        /// <summary>
        /// Tracks open connections so Stop can close them; each read loop removes its own entry
        /// when it ends.
        /// </summary>
        readonly List<TcpConnection> _Connections = new List<TcpConnection>();

        public XTcpServer(IProtocol protocol, int port)
        {
            Protocol = protocol;
            _Port = port;
        }

        public IProtocol Protocol { get; set; }

        public void Start()
        {
            _Listener = new TcpListener(IPAddress.Any, _Port);
            _Listener.Start();
            // The accept loop runs on the thread pool; Start returns at once.
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            // Stopping the listener makes the pending accept throw, and the catch below ends the
            // loop.
            _Listener?.Stop();
            _Listener = null;
            lock (_Connections)
            {
                foreach (var c in _Connections)
                    c.Close();
                _Connections.Clear();
            }
        }

        async Task AcceptLoop()
        {
            var listener = _Listener;
            // The loop also ends once _Listener is no longer the listener it started with, for
            // example after Stop and a new Start.
            while (listener != null && _Listener == listener)
            {
                TcpClient tcp;
                try
                {
                    tcp = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch
                {
                    return;
                }
                var connection = new TcpConnection(this, tcp);
                lock (_Connections)
                    _Connections.Add(connection);
                // Each connection reads on its own task, so a slow client does not hold up
                // accepts.
                _ = Task.Run(connection.ReadLoop);
            }
        }

        class TcpConnection : IClient
        {
            readonly XTcpServer _Server;
            readonly TcpClient _Tcp;
            readonly NetworkStream _Stream;

            public TcpConnection(XTcpServer server, TcpClient tcp)
            {
                _Server = server;
                _Tcp = tcp;
                _Stream = tcp.GetStream();
                // Can be null when the socket has no remote end point.
                Name = tcp.Client.RemoteEndPoint?.ToString();
            }

            public string Name { get; }

            public void Send(string message)
            {
                var protocol = _Server.Protocol;
                if (protocol == null)
                    return;
                byte[] data = protocol.Pack(message);
                // The lock keeps two replies sent at the same time from interleaving their bytes
                // on the stream.
                lock (_Stream)
                    _Stream.Write(data, 0, data.Length);
            }

            public async Task ReadLoop()
            {
                byte[] buffer = new byte[4096];
                try
                {
                    while (true)
                    {
                        int n = await _Stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
                        // A read of 0 bytes means the remote side closed the connection.
                        if (n <= 0)
                            break;
                        _Server.Protocol?.Receive(this, buffer, 0, n);
                    }
                }
                catch
                {
                }
                // Cleanup runs on every exit, whether the peer closed, a read failed or Stop
                // closed the socket: the protocol's buffered text is dropped, the entry is
                // removed, and then the connection is closed.
                _Server.Protocol?.Remove(this);
                lock (_Server._Connections)
                    _Server._Connections.Remove(this);
                Close();
            }

            public void Close()
            {
                try
                {
                    // Close may run twice (from Stop and from the read loop); any exception is
                    // swallowed.
                    _Tcp.Close();
                }
                catch
                {
                }
            }
        }
    }
}
