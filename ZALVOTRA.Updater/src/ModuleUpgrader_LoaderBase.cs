/*
 * Defines the common module upgrade sequence on one serial client shared with ControllerCommands.
 * UpgradeFirmware calls the steps in a fixed order: reset preparation, restart, pre-handshake,
 * handshake, baud change, pre-download and download. It stops with false at the first failed step,
 * except the handshake, which throws IWareException with code 2. Subclasses fill in the steps and
 * set the loader baud rates; the client starts at 38400 baud, 8 data bits, no parity and two stop
 * bits.
 */
using Obdalio.Comm.Client;
using Obdalio.Log;
using Obdalio.Protocols.CSTLoaderV2;
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace ZALVOTRA.Updater
{
    public abstract class ModuleUpgrader_LoaderBase : IUpgrader
    {
        protected readonly XSerialClient _Client;
        protected readonly ControllerCommands _ControllerCommands;

        /// <summary>
        /// Defaults only; each subclass constructor shown sets both rates.
        /// </summary>
        public int LoaderInitialBaudRate { get; protected set; } = 9600;
        public int LoaderRunningBaudRate { get; protected set; } = 115200;

        public ModuleUpgrader_LoaderBase(byte moduleAddress, string port, byte forwardTriggerBytes =32, byte forwardTriggerTimeoutMilliSeconds = 100)
        {
            _Client = new XSerialClient(port, 38400, Parity.None, 8, StopBits.Two);
            _ControllerCommands = new ControllerCommands(_Client, moduleAddress, forwardTriggerBytes, forwardTriggerTimeoutMilliSeconds);
        }

        /// <summary>
        /// Disconnects, then waits 4 seconds in total around the controller power steps, which
        /// return true without doing anything.
        /// </summary>
        public void Close()
        {
            _Client.Disconnect();
            ControllerPowerOff();
            Thread.Sleep(2000);
            ControllerPowerOn();
            Thread.Sleep(2000);
        }

        protected readonly bool _IsForward = false;


        public virtual bool UpgradeFirmware(string fileName, UpgradeOption option, Func<double, double, double> func)
        {
            // A missing file returns false before anything is sent on the port.
            if (!File.Exists(fileName))
            {
                return false;
            }

            if (!BeforeReset())
                return false;
            if (!Restart())
                return false;
            if (!BeforeHandShake())
                return false;
            if (!HandShake())
            {
                throw new IWareException(2, "hand shake failed");
            }

            if (!ChangeBaudRate())
                return false;

            if (!BeforeDownload())
                return false;

            if (!DownloadFirmware(fileName, func))
                return false;


            return true;
        }

        /// <summary>
        /// Powers the pressure module on through the controller, waits 2 seconds, then asks for its
        /// SPRC; sprc stays empty when power-on fails.
        /// </summary>
        public bool GetSPRC(out string sprc)
        {
            sprc = string.Empty;
            if (!BeforeReset())
                return false;
            if (!PowerOn())
                return false;
            Thread.Sleep(2000);
            return _ControllerCommands.GetPressureModuleSPRC(out sprc);
        }

        private bool ControllerPowerOn()
        {
            // 模块使用PBV工作
            return true;
        }
        private bool ControllerPowerOff()
        {
            // 模块使用PBV工作
            return true;
        }
        private bool PowerOn()
        {
            return _ControllerCommands.PressureModulePowerOn();
        }

        private bool PowerOff()
        {
            return _ControllerCommands.PressureModulePowerOff();
        }
        private bool BeforeReset()
        {
            // 模块使用PBV工作                       
            return true;
        }

        private bool Reset()
        {
            if (!PowerOff())
                return false;
            Thread.Sleep(2000);
            return PowerOn();
        }

        /// <summary>
        /// Default steps succeed without action, so subclasses override only the ones their loader
        /// needs.
        /// </summary>
        protected virtual bool Restart()
        {
            return true;
        }

        protected abstract bool BeforeHandShake();
        protected abstract bool HandShake();

        protected virtual bool ChangeBaudRate()
        {
            return true;
        }

        protected virtual bool BeforeDownload()
        {
            return true;
        }

        protected abstract bool DownloadFirmware(string fileName, Func<double, double, double> func);
    }
}
