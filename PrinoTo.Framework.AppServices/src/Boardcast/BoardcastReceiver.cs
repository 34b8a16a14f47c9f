/*
 * Runs a singleton UDP listener on a background thread that answers discovery-style datagrams.
 * Start records the receive and reply ports and launches ReceiveMessage, which binds to every
 * local address on the receive port. It hands each datagram to BoardcastMsgHandler.GetReply and
 * sends any non-blank reply to the sender's address on the reply port. Stop and Dispose abort the
 * thread and close the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace PrinoTo.Framework.AppServices.Boardcast
{
    public class BoardcastReceiver : IDisposable
    {
        /// <summary>
        /// These defaults are overwritten by every Start call before the thread runs.
        /// </summary>
        private int receiveBoardcastPort = 8001;
        private int replyBoardcastPort = 8002;

        private static BoardcastReceiver _Instance;
        public static BoardcastReceiver Instance
        {
            get
            {
                return _Instance;
            }
        }

        static BoardcastReceiver()
        {
            _Instance = new BoardcastReceiver();
        }

        private UdpClient udpReceive;
        private Thread receiveThread;
        public void Start(int receivePort, int replyPort)
        {
            // Calling Start while the listener thread is alive leaves the existing ports in place.
            if (receiveThread != null && receiveThread.IsAlive) return;
            receiveBoardcastPort = receivePort;
            replyBoardcastPort = replyPort;

            receiveThread = new Thread(() =>
            {
                ReceiveMessage();
            });
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }


        private void ReceiveMessage()
        {
            //终点
            var endPoint = new IPEndPoint(IPAddress.Any, receiveBoardcastPort);
            try
            {
                // If the port is already bound, the error is logged and the thread ends, so a
                // later Start can try again.
                udpReceive = new UdpClient(endPoint);
            }
            catch (SocketException e)
            {
                Console.WriteLine(e.Message);
                return;
            }
            // A failed receive, handler or send only logs, and the loop carries on with the next
            // datagram.
            while (true)
            {
                try
                {
                    //数据
                    var data = udpReceive.Receive(ref endPoint);
                    // 数据处理
                    String replyStr = BoardcastMsgHandler.GetReply(data);
                    // 发送数据
                    if (!string.IsNullOrWhiteSpace(replyStr))
                    {
                        var json = System.Text.Encoding.UTF8.GetBytes(replyStr);
                        // Receive has replaced endPoint with the sender, so the reply goes to the
                        // sender's IP but on the reply port rather than its source port; the send
                        // is not awaited.
                        udpReceive.SendAsync(json, json.Length, new IPEndPoint(endPoint.Address, replyBoardcastPort));
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        public void Stop()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                // Any exception here, including when Start was never called and the thread is
                // null, is swallowed so the socket still gets closed.
                receiveThread.Abort();
            }
            catch { }

            if (udpReceive != null)
            {
                udpReceive.Close();
                udpReceive.Dispose();
            }
        }
    }
}
