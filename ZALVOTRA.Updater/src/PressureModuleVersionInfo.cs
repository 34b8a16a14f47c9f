using Obdalio.Core;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// 压力模块 的硬件和软件版本信息
    /// </summary>
    public class PressureModuleVersionInfo : IVersionInfo
    {
        /// <summary>
        /// Only the firmware version is reported; HardwareVersion is not part of this string.
        /// </summary>
        public string GetVersionStr()
        {
            return FirmwareVersion.ToString();
        }

        /// <summary>
        /// 压力模块 本身 的硬件版本
        /// </summary>
        public XVersion HardwareVersion { get; set; } = new XVersion();

        /// <summary>
        /// 压力模块 本身 的固件版本
        /// </summary>
        public XVersion FirmwareVersion { get; set; } = new XVersion();

        /// <summary>
        /// Starts empty rather than null so callers can use it without a null check.
        /// </summary>
        public string Path { get; set; } = string.Empty;
    }
}
