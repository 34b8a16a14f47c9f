/*
 * Upgrades a module whose loader is the CSTLoader. Before the common handshake, Restart opens a
 * second serial client on the same port at 4800 baud with two stop bits and sends a text restart
 * command until the reply contains ok. It then closes that client so the shared client can use the
 * port. Handshake and download are delegated to CSTLoader over the shared client.
 */
using Obdalio.Comm.Client;
using Obdalio.Log;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace ZALVOTRA.Updater
{
    public class ModuleUpgrader_CSTLoader : ModuleUpgrader_LoaderBase
    {
        private readonly CSTLoader _Loader;

        private readonly string _Port;
        public ModuleUpgrader_CSTLoader(byte moduleAddress, string port)
            : base(moduleAddress, port, 32, 100)
        {
            // Kept because Restart opens its own client on this port name.
            _Port = port;
            _Loader = new CSTLoader(_Client);

            LoaderInitialBaudRate = 4800;
            LoaderRunningBaudRate = 115200;
        }

        protected override bool Restart()
        {
            // Its own client rather than _Client, so it is disconnected in finally before the
            // shared client uses the port.
            XSerialClient loaderCstSerialPortClient = new XSerialClient(_Port, LoaderInitialBaudRate, Parity.None, 8, StopBits.Two);

            DateTime beginDateTime = DateTime.Now;
            // Tries to open for up to 5 seconds, 100 ms apart; if it never opens, the send loop
            // below still runs and any exception ends it quietly.
            while (!loaderCstSerialPortClient.IsOpen)
            {
                if (loaderCstSerialPortClient.Connect())
                {
                    LogHelper.Info("loaderCstSerialPortClient open succesfully.");
                    break;
                }

                if ((DateTime.Now - beginDateTime).TotalSeconds > 5)
                {
                    LogHelper.Info("loaderCstSerialPortClient open failed.");
                    break;
                }

                loaderCstSerialPortClient.Disconnect();
                Thread.Sleep(100);
            }
            beginDateTime = DateTime.Now;
            try
            {
                while (true)
                {
                    loaderCstSerialPortClient.Send("255:W:ORPP\n\r");

                    Thread.Sleep(100);
                    byte[] data = new byte[128];
                    // Checks each single read of up to 128 bytes for ok in any letter case. The
                    // loop gives up after 10 seconds, and either way the method goes on to
                    // base.Restart.
                    int len = loaderCstSerialPortClient.Receive(data);

                    string receivedWord = Encoding.ASCII.GetString(data.ToArray(), 0, len).ToLower();
                    if (receivedWord.IndexOf("ok") != -1)
                    {
                        LogHelper.Info("EMMCU restart" + receivedWord);
                        break;
                    }

                    if ((DateTime.Now - beginDateTime).TotalSeconds > 10)
                    {
                        LogHelper.Info("EMMCU restart timeout");
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                loaderCstSerialPortClient.Disconnect();
            }
            return base.Restart();

        }

        protected override bool BeforeHandShake()
        {
            LogHelper.Info("Program", $"控制板进入透传模式，波特率：{LoaderInitialBaudRate}");

            return true;
        }

        protected override bool HandShake()
        {
            if (!_Loader.HandShake_HardReset())
                return false;

            LogHelper.Info("Program", "握手成功");
            return true;
        }

        protected override bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            if (!_Loader.DownloadFirmware(fileName, func))
                return false;

            return true;
        }
    }
}
