/*
 * Runs a serial port as a server with one peer object. Start opens the port and starts a
 * background thread that polls for bytes and feeds them to Protocol under that peer. Replies sent
 * through the peer are packed by whatever Protocol is set at that moment and written to the port.
 * Stop ends the loop, waits for the thread, drops the peer's buffered text and closes the port.
 */
using System.IO.Ports;
using Obdalio.Comm.Client;

namespace Obdalio.Comm.Server
{
    /// <summary>
    /// Serial link as a server with a single client, the port itself.
    /// </summary>
    public class XSerialServer
    {
        /// <summary>
        /// Written by Start and Stop, read by the polling thread, so it is volatile.
        /// </summary>
        volatile bool _Running;
        Thread _ReadThread;
        readonly SerialPeer _Peer;

        public XSerialServer(IProtocol protocol, string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            Protocol = protocol;
            SerialClient = new XSerialClient(portName, baudRate, parity, dataBits, stopBits);
            _Peer = new SerialPeer(this);
        }

        public IProtocol Protocol { get; set; }

        public XSerialClient SerialClient { get; }

        public void Start()
        {
            // Opens the SerialPort directly rather than through Connect, so an open failure throws
            // out of Start instead of returning false.
            SerialClient.Client.Open();
            _Running = true;
            // Polled from a thread: Mono does not raise SerialPort.DataReceived.
            _ReadThread = new Thread(ReadLoop) { IsBackground = true, Name = "XSerialServer " + SerialClient.Name };
            _ReadThread.Start();
        }

        public void Stop()
        {
            _Running = false;
            // Waits at most one second; the loop sees the flag after its current read or its 20 ms
            // sleep.
            _ReadThread?.Join(1000);
            _ReadThread = null;
            Protocol?.Remove(_Peer);
            SerialClient.Disconnect();
        }

        void ReadLoop()
        {
            byte[] buffer = new byte[1024];
            while (_Running)
            {
                // Receive does not block and gives 0 when nothing is waiting, hence the short
                // sleep instead of a busy loop.
                int n = SerialClient.Receive(buffer);
                if (n > 0)
                    Protocol?.Receive(_Peer, buffer, 0, n);
                else
                    Thread.Sleep(20);
            }
        }

        class SerialPeer : IClient
        {
            readonly XSerialServer _Server;

            public SerialPeer(XSerialServer server)
            {
                _Server = server;
            }

            public string Name => _Server.SerialClient.Name;

            public void Send(string message)
            {
                // Read at send time, so a Protocol swapped while running is used for the reply.
                var protocol = _Server.Protocol;
                if (protocol != null)
                    _Server.SerialClient.Send(protocol.Pack(message));
            }
        }
    }
}
