/*
 * Holds mutable process-wide settings for firmware upgrading, reached through one lazily created
 * instance. Setting UpdateRootPath also derives the host and modules subfolders, so those two
 * fields track the root that was assigned last.
 */
using System.Collections.Generic;
using System.IO;
using ZALVOTRA.Updater.Update;

namespace ZALVOTRA.Updater
{   

    public class UpgradeFirmwareConfig
    {
        static UpgradeFirmwareConfig _Instance;
        public static UpgradeFirmwareConfig Instance
        {
            get
            {
                // The instance is created on first access, and the private constructor makes this
                // the only way to obtain one.
                if (_Instance == null)
                    _Instance = new UpgradeFirmwareConfig();
                return _Instance;
            }
        }

        public List<UpdateItem> updateItems ;

        public string DeployRootPath;

        public string MainProgramFileName = @"program\current\ZALVOTRA.exe";
        public string RebootFileName = @"boot\init.bat";

        public bool RestartDevice = false;

        private string _UpdateRootPath;

        public string UpdateRootPath {
            get => _UpdateRootPath;
            // For example, root "up" gives UpdateHostPath "up\host" and ModuleUpgradeFilePath
            // "up\modules". Path.Combine throws on a null root, and any direct assignment to the
            // two fields is replaced on the next root set.
            set {
                _UpdateRootPath = value;
                UpdateHostPath = Path.Combine(_UpdateRootPath, "host");
                ModuleUpgradeFilePath = Path.Combine(_UpdateRootPath, "modules");
            }
        }

        public string UpdateHostPath;
       

        public string ModuleUpgradeFilePath;

        public bool IsRunByMainProgram = false;

        private UpgradeFirmwareConfig()
        {
            updateItems = new List<UpdateItem>();
        }
    }
}
