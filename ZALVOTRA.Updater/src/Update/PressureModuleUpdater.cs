/*
 * Prepares and runs firmware upgrades for pressure modules reached over a serial port.
 * AnalysisVersion parses a channel text into firmware version, serial number and port, settles the
 * loader mode (forced by config or derived from the version), collects candidate firmware files
 * through GetPackage, and adds an UpdateItem holding a configured PressureModuleUpdater to the
 * shared list in UpgradeFirmwareConfig. Execute is later called on that updater once
 * UpgradeFilePath is set: it builds the loader class for the mode and either only reads the SPRC
 * or flashes the chosen file, closing the loader at the end.
 */
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.Protocols;
using Obdalio.Protocols.CSTLoaderV2;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALVOTRA.Updater.Update
{
    public class PressureModuleUpdater : IUpdater
    {
        /// <summary>
        /// Must be set before Execute; an empty value makes Execute return false before any loader
        /// is created or the port is touched.
        /// </summary>
        public string UpgradeFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Filled only on the forbidden path when GetSPRC succeeds; otherwise it keeps its empty
        /// default.
        /// </summary>
        public string SPRC { get; private set; } = string.Empty;

        private readonly string _PortName = string.Empty;
        private readonly PressureModuleLoaderMode _LoaderMode = PressureModuleLoaderMode.CSTV2;
        private readonly UpgradeChannelNumber _Channel = UpgradeChannelNumber.Unknown;

        /// <summary>
        /// When true, Execute reads the SPRC instead of flashing firmware.
        /// </summary>
        private readonly bool _IsForbidUpgrade = false;
        /// <summary>
        /// All four values are fixed for the lifetime of the instance and replace the field
        /// initializers.
        /// </summary>
        public PressureModuleUpdater(PressureModuleLoaderMode loaderMode, UpgradeChannelNumber channel, bool isForbidUpgrade, string portName)
        {
            _LoaderMode = loaderMode;
            _Channel = channel;
            _IsForbidUpgrade = isForbidUpgrade;
            _PortName = portName;
        }

        public bool Execute(UpdateSimpleInfoDelegate updateInfo, UpdateProgressDelegate updateProgress)
        {
            if (string.IsNullOrEmpty(UpgradeFilePath))
                return false;

            // The channel name and the starting progress are reported before any loader is
            // created.
            updateInfo?.Invoke(_Channel.ToString());
            updateProgress?.Invoke(100, 0);

            bool isSuccess = false;
            var errorMsg = new ErrorMessage();

            // The same target address is passed to every loader type.
            byte moduleTargetAdress = 0x81;
            ModuleUpgrader_LoaderBase upgrader;
            // Any mode not listed, as well as CSTV2 itself, falls through to the V2 loader.
            switch (_LoaderMode)
            {
                case PressureModuleLoaderMode.LIERDA:
                    upgrader = new ModuleUpgrader_LierdaLoader(moduleTargetAdress, _PortName);
                    break;
                case PressureModuleLoaderMode.CST:
                    upgrader = new ModuleUpgrader_CSTLoader(moduleTargetAdress, _PortName);
                    break;
                case PressureModuleLoaderMode.CSTV2:
                default:
                    upgrader = new ModuleUpgrader_CSTLoaderV2(moduleTargetAdress, _PortName);
                    break;
            }

            try
            {
                // When upgrading is forbidden, only the SPRC is read and the result is always
                // false, so the caller never sees success.
                if (_IsForbidUpgrade)
                {
                    if (upgrader.GetSPRC(out string sprc))
                        SPRC = sprc;

                    isSuccess = false;
                }
                else
                {
                    // This calls updateProgress.Invoke directly, so a null updateProgress throws
                    // here and is caught as error 100, unlike the null-checked calls above.
                    if (upgrader.UpgradeFirmware(UpgradeFilePath, new UpgradeOption(false), updateProgress.Invoke))
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        isSuccess = false;
                        errorMsg.ErrorCode = 100;
                        errorMsg.Message = "Module upgrade firmware error.";
                    }
                }
            }
            catch (IWareException ex)
            {
                // A loader exception carries its own code; every other exception gets the generic
                // code 100, the same one used when flashing returns false.
                errorMsg.ErrorCode = ex.ExceptionCode;
                errorMsg.Message = ex.Message;
            }
            catch (Exception ex)
            {
                errorMsg.ErrorCode = 100;
                errorMsg.Message = ex.Message;
            }
            finally
            {
                // Close always runs, even after an exception, and always includes the 4 seconds of
                // waits.
                upgrader.Close();
            }
            // True only when the flash path ran to completion and the loader reported success.
            return isSuccess;
        }



        /// <summary>
        /// Returns without adding any item when the version maps to no loader mode, when the serial
        /// number is not allowed, or when GetPackage finds no qualifying file.
        /// </summary>
        public static void AnalysisVersion(string channelText, UpgradeChannelNumber channelType)
        {
            var isMatchHardware = UpdateConfig.Instance.PressureModuleMatchHardware;
            var isMatchFirmware = UpdateConfig.Instance.PressureModuleMatchFirmware;

            // The out loader mode is used only when forcing; otherwise it is overwritten by the
            // mode derived from the current version below.
            bool isForceUpgrade = UpdateConfig.Instance.IsForceUpgrade(channelType, out PressureModuleLoaderMode forceUpgradeLoaderMode);

            LogHelper.Info($"解析{channelType}模块版本");
            // The channel text is split on commas into firmware version, serial number and port,
            // in that order.
            var (pressureModuleFirmwareVersion, moduleSNStr, modulePort) = Helper.ParseChannelText(channelText, ',');
            var curVersion = new XVersion(pressureModuleFirmwareVersion);

            // 强制升级
            if (isForceUpgrade)
            {
                LogHelper.Info($"{channelType}模块强制升级");
                // 强制升级时，不需要匹配硬件版本
                isMatchHardware = false;
                isMatchFirmware = false;
            }
            else
            {
                // If the version maps to no loader mode, the module gets no update item at all.
                if (!PressureModuleVersionHelper.GetLoaderModeByVersion(curVersion, out forceUpgradeLoaderMode))
                {
                    LogHelper.Info("解析模块版本对应LoaderMode失败");
                    LogHelper.Info("模块版本：" + pressureModuleFirmwareVersion);
                    return;
                }
            }

            // Each loader mode has its own firmware subdirectory under the configured module path.
            string firmwarePath = Path.Combine(UpgradeFirmwareConfig.Instance.ModuleUpgradeFilePath, PressureModuleVersionHelper.GetFirmwareDirectoryNameByLoaderMode(forceUpgradeLoaderMode));

            List<IVersionInfo> updatePackage = new List<IVersionInfo>();
            // Allowance is decided by serial number; when not allowed, the package list stays
            // empty and the method returns below.
            bool isAllowUpgrade = UpdateConfig.Instance.IsPressureModuleAllowUpgrade(moduleSNStr);

            if (isAllowUpgrade == true)
            {
                updatePackage = GetPackage(firmwarePath, forceUpgradeLoaderMode, curVersion, isMatchHardware, isMatchFirmware);
            }
            // No update item is added when upgrading is not allowed or no file qualifies.
            if (updatePackage.Count == 0)
                return;

            // Forbidding depends on both version and serial number; a forbidden module still gets
            // an item, marked with its trimmed serial number, and its updater only reads the SPRC.
            var isForbidUpgrade = UpdateConfig.Instance.IsPressureModuleForbidUpgrade(curVersion, moduleSNStr);

            PressureModuleUpdater updater = new PressureModuleUpdater(forceUpgradeLoaderMode, channelType, isForbidUpgrade, modulePort);

            string languageText = GetLanguangeStr(channelType);
            UpdateItem updateItem = new UpdateItem(languageText, pressureModuleFirmwareVersion, updatePackage, updater);
            if(isForbidUpgrade)
            {
                updateItem.SetForbidUpgrade(moduleSNStr.Trim());
            }
            UpgradeFirmwareConfig.Instance.updateItems.Add(updateItem);
        }

        /// <summary>
        /// Filters at three levels: without hardware matching every file with a readable version is
        /// returned; with hardware matching only, files whose derived hardware equals the current
        /// one; with both, a single newest file. Example: current 2.1.0 and files 2.3.0, 2.5.0 and
        /// 3.0.0 of the same hardware give max 2.3.0, then 2.5.0, while 3.0.0 is skipped by major,
        /// so the result is [2.5.0] whatever the file order.
        /// </summary>
        private static List<IVersionInfo> GetPackage(string path, PressureModuleLoaderMode loaderMode, XVersion currentVersion, bool isMatchHardware, bool isMatchFirmware)
        {
            List<IVersionInfo> updatePackage = new List<IVersionInfo>();
            if (!Directory.Exists(path))
                return updatePackage;

            string[] files = Directory.GetFiles(path);
            if (files.Length == 0)
                return updatePackage;

            // Hardware version is derived from the firmware version rather than read from the
            // module.
            var hardwareVersion = PressureModuleVersionHelper.GetHardwareFromFirmware(currentVersion);

            PressureModuleVersionInfo current = new PressureModuleVersionInfo
            {
                HardwareVersion = hardwareVersion,
                FirmwareVersion = currentVersion,
            };

            // Starting max at the current version means a candidate has to beat it to be picked.
            PressureModuleVersionInfo max = current;
            bool isFind = false;
            foreach (var file in files)
            {
                PressureModuleVersionInfo versionInfo = new PressureModuleVersionInfo();

                // Files whose version cannot be read for this loader mode are skipped.
                string firmwareVersion = PressureModuleVersionHelper.GetVersionFromFile(file, loaderMode);
                if (string.IsNullOrEmpty(firmwareVersion))
                {
                    continue;
                }

                versionInfo.FirmwareVersion = new XVersion(firmwareVersion);
                versionInfo.HardwareVersion = PressureModuleVersionHelper.GetHardwareFromFirmware(versionInfo.FirmwareVersion);

                versionInfo.Path = file;
                if (isMatchHardware == false)
                {
                    updatePackage.Add(versionInfo);
                    continue;
                }

                if (versionInfo.HardwareVersion != current.HardwareVersion)
                    continue;

                if (isMatchFirmware == false)
                {
                    updatePackage.Add(versionInfo);
                    continue;
                }

                // With full matching, only one file is picked: the newest one with the same major
                // version that is strictly newer than the current one. An equal or older version
                // yields an empty list.
                if (versionInfo.FirmwareVersion.Major != max.FirmwareVersion.Major)
                    continue;
                
                if (versionInfo.FirmwareVersion > max.FirmwareVersion)
                {
                    max = versionInfo;
                    isFind = true;
                }
            }
            if (isFind)
            {
                updatePackage.Add(max);
                return updatePackage;
            }
            return updatePackage;
        }

        /// <summary>
        /// Outputs start empty, but a missing key makes TryGetValue set that output to null;
        /// because of short-circuiting, outputs after the first missing key keep their empty value.
        /// </summary>
        private static bool AnalysisParam(Dictionary<string, string> args, UpgradeChannelNumber channel, out string modulePort, out string moduleVersionStr,  out string moduleSNStr)
        {
            moduleVersionStr = string.Empty;
            moduleSNStr = string.Empty;

            modulePort = string.Empty;

            // All three keys COM, FW and SN must be present and non-empty.
            if (!args.TryGetValue("COM", out modulePort)
                || !args.TryGetValue("FW", out moduleVersionStr)
                || !args.TryGetValue("SN", out moduleSNStr))
            {
                LogHelper.Info("模块Key不完整");
                return false;
            }
            if (string.IsNullOrEmpty(modulePort)
                || string.IsNullOrEmpty(moduleSNStr)
                || string.IsNullOrEmpty(moduleVersionStr))
            {
                LogHelper.Info("模块Value为空");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unknown gets the dashed placeholder; any other channel is looked up in the current
        /// language resource by its enum name.
        /// </summary>
        private static string GetLanguangeStr(UpgradeChannelNumber channel)
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            string languageStr = "------";
            if (channel != UpgradeChannelNumber.Unknown)
                languageStr = languageResource[channel.ToString()];
            return languageStr;

        }
    }
}
