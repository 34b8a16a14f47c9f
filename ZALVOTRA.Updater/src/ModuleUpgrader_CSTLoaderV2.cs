/*
 * Upgrades a module whose CSTLoaderV2 loader is entered by a text command instead of a handshake.
 * BeforeHandShake opens the shared client, sends an ISP command, waits for ok and then
 * disconnects. HandShake does nothing, ChangeBaudRate asks the loader to move from 9600 to 115200,
 * and the download is delegated to CSTLoaderV2. Forward_HandShake_HardReset instead reaches the
 * loader through the controller's forwarding commands.
 */
using Obdalio.Comm.Client;
using Obdalio.Log;
using Obdalio.Protocols.CSTLoaderV2;
using System;
using System.Threading;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;

namespace ZALVOTRA.Updater
{
    public class ModuleUpgrader_CSTLoaderV2 : ModuleUpgrader_LoaderBase
    {
        /// <summary>
        /// Forwarding trigger settings passed through the base constructor to ControllerCommands.
        /// </summary>
        public const byte FORWARD_TRIGGER_BYTES = 32;
        public const byte FORWARD_TRIGGER_TIMEOUT_MILLISECONDS = 100;

        private readonly CSTLoaderV2 _Loader;
        /// <summary>
        /// Readonly and initialized to true, so the baud change and the running rate for
        /// transparent transmission are always chosen.
        /// </summary>
        private readonly bool _IsChangeBaudRate = true;

        public ModuleUpgrader_CSTLoaderV2(byte moduleAddress, string port)
            : base(moduleAddress, port, FORWARD_TRIGGER_BYTES, FORWARD_TRIGGER_TIMEOUT_MILLISECONDS)
        {
            _Loader = new CSTLoaderV2(_Client);

            LoaderInitialBaudRate = 9600;
            LoaderRunningBaudRate = 115200;
        }

        protected override bool BeforeHandShake()
        {
            DateTime beginDateTime = DateTime.Now;
            // Opens the shared client for up to 5 seconds, retrying every 100 ms.
            while (!_Client.IsOpen)
            {
                if (_Client.Connect())
                {
                    LogHelper.Info("loaderCstSerialPortClient open succesfully.");
                    break;
                }

                if ((DateTime.Now - beginDateTime).TotalSeconds > 5)
                {
                    LogHelper.Info("loaderCstSerialPortClient open failed.");
                    break;
                }

                _Client.Disconnect();
                Thread.Sleep(100);
            }
            beginDateTime = DateTime.Now;
            try
            {
                var list = new List<byte>();
                // Stale bytes are discarded first so that an earlier ok cannot satisfy the check.
                _Client.DiscardOutputBuffer();
                _Client.DiscardInputBuffer();
                _Client.Client.Write("255:W:ISP\r\n");
                while (true)
                {
                    Thread.Sleep(100);
                    int len = _Client.Client.BytesToRead;
                    byte[] data = new byte[len];
                    _Client.Client.Read(data, 0, len);
                    // Bytes accumulate across polls, so an ok split over two reads is still found;
                    // the loop gives up after 10 seconds.
                    list.AddRange(data);

                    string receivedWord = Encoding.ASCII.GetString(list.ToArray()).ToLower();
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
                // The port is always closed afterwards, and the method returns true whether or not
                // ok arrived.
                _Client.Disconnect();
            }
            return true;
        }
        protected override bool HandShake()
        {
            LogHelper.Info("Program", "直接跳转到loader不需要握手");

            return true;
        }
        protected override bool ChangeBaudRate()
        {
            // With equal rates there is nothing to switch, and the loader is not contacted.
            if (LoaderRunningBaudRate == LoaderInitialBaudRate)
                return true;

            if (_IsChangeBaudRate)
            {
                if (!_Loader.ChangeBaudRate(LoaderRunningBaudRate))
                    return false;
            }

            return true;
        }
        protected override bool BeforeDownload()
        {
            if (_IsForward)
            {
                if (!_ControllerCommands.ExitControllerForwardingMode())
                    return false;
                LogHelper.Info("Program", "控制板退出转发模式");

                // Once the loader has switched rates, transparent transmission must use the
                // running rate, 115200 here, to keep talking to it.
                int rate = LoaderInitialBaudRate;
                if (_IsChangeBaudRate)
                    rate = LoaderRunningBaudRate;

                if (!_ControllerCommands.StartTransparentTransmission(rate))
                    return false;

                LogHelper.Info("Program", $"控制板进入透传模式，波特率：{rate}");
            }
            return true;
        }

        protected override bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            if (!_Loader.DownloadFirmware(fileName, func))
                return false;

            LogHelper.Info("Program", "下载固件完成");
            return true;
        }

        public bool Forward_HandShake_HardReset(int timeoutMilliSeconds = 1000)
        {
            // Command built with the loader's master and slave addresses and 0 as its third
            // argument.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(_Loader.MasterAddress, _Loader.SlaveAddress, 0);

            DateTime beginDateTime = DateTime.Now;

            // Resends without a pause until a forwarded reply parses as OK or timeoutMilliSeconds
            // (1000 by default) has passed.
            while (true)
            {
                if (_ControllerCommands.WriteForwardData(cmd.Telegram, 200, out List<byte> cmdResponse))
                {
                    if (cmdResponse != null)
                    {
                        CSTLoaderV2Response cstLoaderV2Response = new CSTLoaderV2Response(cmdResponse);

                        if (cstLoaderV2Response.IsOK())
                            return true;
                    }
                }

                if ((DateTime.Now - beginDateTime).TotalMilliseconds > timeoutMilliSeconds)
                {
                    break;
                }
            }
            return false;
        }
    }
}
