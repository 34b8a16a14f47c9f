/*
 * Adapts LierdaLoader to the common upgrade sequence: no pre-handshake step, then the loader's
 * reset-and-handshake loop, then its erase, write and restart download.
 */
using Obdalio.Comm.Client;
using Obdalio.Log;
using System;

namespace ZALVOTRA.Updater
{
    public class ModuleUpgrader_LierdaLoader : ModuleUpgrader_LoaderBase
    {
        public const byte FORWARD_TRIGGER_BYTES = 20;
        public const byte FORWARD_TRIGGER_TIMEOUT_MILLISECONDS = 50;

        private LierdaLoader _Loader;

        public ModuleUpgrader_LierdaLoader(byte moduleAddress, string port)
            : base(moduleAddress, port, FORWARD_TRIGGER_BYTES, FORWARD_TRIGGER_TIMEOUT_MILLISECONDS)
        {
            _Loader = new LierdaLoader(_Client);

            // Both rates are 4800, matching the rate LSDHandshake sets itself, and ChangeBaudRate
            // is left as the base no-op.
            LoaderInitialBaudRate = 4800;
            LoaderRunningBaudRate = 4800;
        }

        protected override bool BeforeHandShake()
        {
            return true;
        }

        protected override bool HandShake()
        {
            if (!_Loader.HandShake_HardReset())
                return false;

            LogHelper.Info("握手成功");
            return true;
        }

        protected override bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            if (!_Loader.DownloadFirmware(fileName, func))
                return false;

            LogHelper.Info("Program", "下载固件完成");
            return true;
        }
    }
}
