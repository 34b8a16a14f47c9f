/*
 * Owns the remote-control listeners: a UDP server and a TCP server on port 8000, plus an optional
 * serial server, all held in static fields. Initialzie starts the network servers with ASCII
 * protocols that feed the shared SCPI request queue. It also subscribes to NngData events, so
 * RS-232 settings and protocol changes arriving there reconfigure the serial port or swap the
 * active instruction. SetProtocol pushes one protocol to every live server and keeps it for a
 * serial server opened later.
 */
using Obdalio.Comm.Server;
using System.IO.Ports;
using Obdalio.Log;
using static ZALVOTRA.Remot.Nng.NngData;

namespace ZALVOTRA.Remote.Comm
{
    internal static class ServerManager
    {
        static XTcpServer s_TcpServer;
        static XUdpServer s_UdpServer;
        /// <summary>
        /// Holds the last protocol given to SetProtocol; a serial server created afterwards
        /// receives it right after Start, because it is constructed with a null protocol.
        /// </summary>
        static IProtocol s_CurrentProtocol;
        internal static XSerialServer s_SerialServer;
        public static void Initialzie()
        {
            // Stopping any existing servers first lets Initialzie be called again without leaving
            // the previous listeners running.
            s_UdpServer?.Stop();
            s_TcpServer?.Stop();
            InitializeNetSocket();
            // Removing each handler before adding it keeps exactly one subscription per handler,
            // even when Initialzie runs several times.
            UpdateRS232Event -= NngData_UpdateRS232Event;
            UpdateRS232Event += NngData_UpdateRS232Event;

            UpdateProtocolInfoEvent -= NngData_UpdateProtocolInfoEvent;
            UpdateProtocolInfoEvent += NngData_UpdateProtocolInfoEvent;

        }

        private static void NngData_UpdateProtocolInfoEvent(ZALVOTRA.NngComm.BusinessModel.SysData.NngProtocolInfo protocolInfo)
        {
            RemoteApplication.SetInstruction(protocolInfo.Name, protocolInfo.DllPath, protocolInfo.Address);
        }

        private static void NngData_UpdateRS232Event(ZALVOTRA.NngComm.BusinessModel.SysData.NngRS232 rs232)
        {
            // The numeric stop-bits and parity values are cast directly to the System.IO.Ports
            // enums, so they must use the same numbering.
            InitializeSerialport(rs232.PortName, rs232.BaudRate, rs232.DataBits, (StopBits)rs232.COMStopBits, (Parity)rs232.COMParity, true);
        }

        public static void SetProtocol(IProtocol protocol)
        {
            s_CurrentProtocol = protocol;

            // Servers that do not exist yet are skipped; TCP and UDP are only created by
            // Initialzie, and a later serial server picks up s_CurrentProtocol instead.
            if (s_TcpServer != null)
                s_TcpServer.Protocol = protocol;

            if (s_UdpServer != null)
                s_UdpServer.Protocol = protocol;

            if (s_SerialServer != null)
            {
                s_SerialServer.Protocol = protocol;
            }
        }
        private static void InitializeNetSocket()
        {
            Obdalio.Log.LogHelper.Info("Local: Initialize NetSocket");
            // Both listeners use port 8000 and start with an AsciiProtocol that queues requests on
            // RemoteApplication's shared SCPI instance until SetProtocol replaces it.
            s_UdpServer = new XUdpServer(
                    new AsciiProtocol(
                    (requests) =>
                    {
                        RemoteApplication.SCPIEntity?.WriteToRequestQueue(requests);
                    }), 8000);
            s_UdpServer.Start();

            s_TcpServer = new XTcpServer(
                   new AsciiProtocol(
                   (requests) =>
                   {
                       RemoteApplication.SCPIEntity.WriteToRequestQueue(requests);
                   }), 8000);
            s_TcpServer.Start();
        }

        public static void InitializeSerialport(string comName, int baudRate, int databits, StopBits stopBits, Parity parity, bool isSave = true)
        {
            // An empty port name closes any open serial server and leaves the field null.
            if (string.IsNullOrEmpty(comName))
            {
                if (s_SerialServer != null)
                {
                    UninitializeSerialport();
                    s_SerialServer = null;
                }
            }
            else
            {

                if (s_SerialServer == null)
                {

                    s_SerialServer = new XSerialServer(null, comName, baudRate, databits, stopBits, parity);
                    s_SerialServer.Start();
                    s_SerialServer.Protocol = s_CurrentProtocol;

                }
                else
                {

                    // A different port name needs a new server; for the same port the existing
                    // SerialPort is kept and only its line settings are changed.
                    if (s_SerialServer.SerialClient.Name != comName)
                    {
                        UninitializeSerialport();
                        s_SerialServer = null;
                        s_SerialServer = new XSerialServer(null, comName, baudRate, databits, stopBits, parity);
                        s_SerialServer.Start();
                        s_SerialServer.Protocol = s_CurrentProtocol;

                    }
                    else
                    {
                        SerialPort sp = s_SerialServer.SerialClient.Client;
                        sp.BaudRate = baudRate;
                        sp.DataBits = databits;
                        sp.StopBits = stopBits;
                        sp.Parity = parity;
                    }
                }
            }
        }

        public static void UninitializeSerialport()
        {
            // Exceptions from Stop are swallowed, and the field is not cleared here, so callers
            // set it to null themselves.
            try
            {
                s_SerialServer?.Stop();
            }
            catch { }
        }
        public static void UnInitialzie()
        {
            // All three servers are cleared so that a later Initialzie or InitializeSerialport
            // builds new ones.
            s_UdpServer?.Stop();
            s_TcpServer?.Stop();
            s_UdpServer = null;
            s_TcpServer = null;
            if (s_SerialServer != null)
            {
                UninitializeSerialport();
                s_SerialServer = null;
            }
        }
    }
}
