/*
 * Receives UDP datagrams on one socket and treats each sender address as a client. The first
 * datagram from an address creates a peer kept in _Peers; every datagram goes whole to the current
 * Protocol under that peer. Replies go back as one datagram each through the same socket to the
 * peer's address. Stop closes the socket, which ends the receive loop.
 */
using System.Net;
using System.Net.Sockets;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// UDP listener; each sender address is a client, and replies go back to it as datagrams.
    /// </summary>
    public class XUdpServer
    {
        readonly int _Port;
        UdpClient _Udp;
        /// <summary>
        /// Keyed by sender end point, so repeated datagrams from one address reuse the same peer
        /// and, in AsciiProtocol, the same line buffer.
        /// </summary>
        readonly Dictionary<IPEndPoint, UdpPeer> _Peers = new Dictionary<IPEndPoint, UdpPeer>();

        public XUdpServer(IProtocol protocol, int port)
        {
            Protocol = protocol;
            _Port = port;
        }

        public IProtocol Protocol { get; set; }

        public void Start()
        {
            _Udp = new UdpClient(new IPEndPoint(IPAddress.Any, _Port));
            Task.Run(ReceiveLoop);
        }

        public void Stop()
        {
            // Closing makes the pending ReceiveAsync throw; a non-socket exception returns at
            // once.
            _Udp?.Close();
            _Udp = null;
        }

        async Task ReceiveLoop()
        {
            var udp = _Udp;
            // If a SocketException arrives after Stop, the continue comes back here, sees _Udp
            // changed and ends the loop.
            while (udp != null && _Udp == udp)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (SocketException)
                {
                    // A reply to a sender that has gone away comes back as a reset on some
                    // systems; the socket itself is still good.
                    continue;
                }
                catch
                {
                    return;
                }
                UdpPeer peer;
                lock (_Peers)
                {
                    if (!_Peers.TryGetValue(result.RemoteEndPoint, out peer))
                    {
                        // The peer keeps the socket it was received on, so replies use that socket
                        // even after Stop replaces _Udp.
                        peer = new UdpPeer(this, udp, result.RemoteEndPoint);
                        _Peers[result.RemoteEndPoint] = peer;
                    }
                }
                // The datagram is passed whole; a line split across datagrams is joined by the
                // protocol's per-client buffer.
                Protocol?.Receive(peer, result.Buffer, 0, result.Buffer.Length);
            }
        }

        class UdpPeer : IClient
        {
            readonly XUdpServer _Server;
            readonly UdpClient _Udp;
            readonly IPEndPoint _EndPoint;

            public UdpPeer(XUdpServer server, UdpClient udp, IPEndPoint endPoint)
            {
                _Server = server;
                _Udp = udp;
                _EndPoint = endPoint;
                Name = endPoint.ToString();
            }

            public string Name { get; }

            public void Send(string message)
            {
                var protocol = _Server.Protocol;
                if (protocol == null)
                    return;
                byte[] data = protocol.Pack(message);
                // Each reply is its own datagram to the sender's end point.
                _Udp.Send(data, data.Length, _EndPoint);
            }
        }
    }
}
