/*
 * Wraps one SerialPort as an ICommClient, catching exceptions so that failures show up as return
 * values. Reads take only what BytesToRead reports, so Receive and ReceiveByte never wait on the
 * port. Callers such as Dispatcher poll Available and call Receive when it is positive.
 */
using System.IO.Ports;
using System.Text;

namespace Obdalio.Comm.Client
{
    /// <summary>
    /// ICommClient over a System.IO.Ports serial port. Text is sent as ASCII. Open and I/O failures
    /// are reported as false / 0 / -1 rather than thrown.
    /// </summary>
    public class XSerialClient : ICommClient
    {
        public SerialPort Client { get; private set; }

        public string Name => Client.PortName;

        public bool IsOpen => Client.IsOpen;

        public int Available
        {
            get
            {
                try
                {
                    // A closed port reports 0 instead of throwing from BytesToRead.
                    return Client.IsOpen ? Client.BytesToRead : 0;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public XSerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            Client = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        public bool Connect()
        {
            try
            {
                // An already open port is left as it is, so Connect can be called repeatedly.
                if (!Client.IsOpen)
                    Client.Open();
            }
            catch (Exception)
            {
                return false;
            }
            // Reports the real state after the attempt; a failed Open returns false.
            return Client.IsOpen;
        }

        public void Disconnect()
        {
            try
            {
                if (Client.IsOpen)
                    Client.Close();
            }
            catch (Exception)
            {
            }
        }

        public bool Send(byte[] buffer)
        {
            return Send(buffer, 0, buffer.Length);
        }

        public bool Send(byte[] buffer, int offset, int size)
        {
            try
            {
                // Any write error, such as a closed port or a timeout, turns into false.
                Client.Write(buffer, offset, size);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Send(string text)
        {
            // Encoding.ASCII replaces characters outside ASCII with '?'.
            return Send(Encoding.ASCII.GetBytes(text));
        }

        public int Receive(byte[] buffer)
        {
            return Receive(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads what is already waiting, at most size bytes, without blocking.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int size)
        {
            try
            {
                // Capped at what is waiting, so Read finds its bytes already there. Example: size
                // 1024 with 10 bytes waiting reads at most 10; with none waiting it returns 0 at
                // once.
                int count = Math.Min(size, Available);
                return count > 0 ? Client.Read(buffer, offset, count) : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public int ReceiveByte()
        {
            try
            {
                // -1 both when nothing is waiting and when the read fails.
                return Available > 0 ? Client.ReadByte() : -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public void DiscardInputBuffer()
        {
            // Discarding on a closed port would throw, hence the check.
            if (Client.IsOpen)
                Client.DiscardInBuffer();
        }

        public void DiscardOutputBuffer()
        {
            if (Client.IsOpen)
                Client.DiscardOutBuffer();
        }
    }
}
