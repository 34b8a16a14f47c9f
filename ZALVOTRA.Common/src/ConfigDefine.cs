/*
 * Central constants for the messaging endpoints and the configuration folder layout. The URIs come
 * in publish/subscribe and request/reply pairs over inproc, ipc and tcp. Binding sides listen on
 * fixed ports on every interface, while connecting sides reuse the same inproc and ipc strings and
 * point tcp at ServiceAddress. Folder paths are built from the application base directory and rely
 * on static fields being initialized in declaration order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALVOTRA.Common
{
    public class ConfigDefine
    {
        /// <summary>
        /// 确认是否是独立的服务，发布之前一定要改为false
        /// </summary>
        private const bool IsLocalService = false;
        /// <summary>
        /// This value is used only when ZALVOTRA_SERVICE_ADDRESS is unset and IsLocalService is
        /// true, and the next constant is used when it is false.
        /// </summary>
        private const string LocalServiceAddress = "127.0.0.1";
        private const string RemoteServiceAddress = "192.168.40.13";
        /// <summary>
        /// 服务器启动是会使用到的参数，需要确保服务器路径，服务器参数格式正确
        /// </summary>
        public const string ZALVOTRAPath = @"../ZALVOTRA.exe";
        /// <summary>
        /// Because the path is relative, it resolves against the process working directory rather
        /// than CurrentPath.
        /// </summary>
        public static string PressurePath = "Config\\PressurePath.json";

        public const string ConfigFileSuffix = ".config";
        /// <summary>
        /// The backup suffix is kept distinct from ConfigFileSuffix.
        /// </summary>
        public const string ConfigBackupSuffix = ".ZALVOTRAConfig";


        /// <summary>
        /// 配置文件备份的最大数量
        /// </summary>
        public const int ConfigBackupMaxNumber = 20;

        /// <summary>
        /// The environment variable ZALVOTRA_SERVICE_ADDRESS overrides the compile-time choice. All
        /// connecting TCP URIs below use this address, while the binding URIs listen on every interface ("*").
        /// </summary>
        private static readonly string ServiceAddress = Environment.GetEnvironmentVariable("ZALVOTRA_SERVICE_ADDRESS") ?? (IsLocalService ? LocalServiceAddress : RemoteServiceAddress);

        //uri
        public static string ModulePubInprocURI = "inproc://ModulePubInprocURI";
        public static string ModulePubIpcURI = "ipc://./pipe/ModulePubIpcURI";
        /// <summary>
        /// In this binding form '*' listens on all interfaces, and port 6001 must match the one in
        /// ModuleSubTcpURI.
        /// </summary>
        public static string ModulePubTcpURI = "tcp://*:6001";

        public static string SystemPubInprocURI = "inproc://SystemPubInprocURI";
        public static string SystemPubIpcURI = "ipc://./pipe/SystemPubIpcURI";
        public static string SystemPubTcpURI = "tcp://*:6002";

        /// <summary>
        /// This string is identical to ModulePubInprocURI, and the ipc one below equals
        /// ModulePubIpcURI, so a subscriber connects to the exact address the publisher binds.
        /// </summary>
        public static string ModuleSubInprocURI = "inproc://ModulePubInprocURI";
        public static string ModuleSubIpcURI = "ipc://./pipe/ModulePubIpcURI";
        /// <summary>
        /// ServiceAddress is declared above this field because static initializers run in textual
        /// order. If it were moved below, the host part of this string would be empty.
        /// </summary>
        public static string ModuleSubTcpURI = $"tcp://{ServiceAddress}:6001";

        public static string SystemSubInprocURI = "inproc://SystemPubInprocURI";
        public static string SystemSubIpcURI = "ipc://./pipe/SystemPubIpcURI";
        public static string SystemSubTcpURI = $"tcp://{ServiceAddress}:6002";

        public static string RepIpcURI = "ipc://./pipe/RepIpcURI";
        public static string RepTcpURI = "tcp://*:6061";

        /// <summary>
        /// This uses the same pipe name as RepIpcURI, the reply side's address.
        /// </summary>
        public static string ReqIpcURI = "ipc://./pipe/RepIpcURI";
        public static string ReqTcpURI = $"tcp://{ServiceAddress}:6061";

        //路径
        public static string CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Points three levels above the base directory, and Path.Combine keeps the '..' segments
        /// without normalizing them.
        /// </summary>
        public static string ResourcesPath = Path.Combine(CurrentPath, @"../../../resources");
        public static string ConfigPath = Path.Combine(CurrentPath, @"../../../config");
        public static string ToolsPath = Path.Combine(CurrentPath, @"../../../tools");

        //配置的备份根目录
        public static string ConfigBackupPath = "Backup";

        public static string ConfigCurrentPath = "Current";

        public static string ConfigLastPath = "Last";

        // ZALVOTRA 目录
        public static string ConfigPath_Current = Path.Combine(ConfigPath, "Current");

        /// <summary>
        /// These fields must stay below ConfigPath. Path.Combine throws ArgumentNullException on a
        /// null part, and an earlier initializer would still see ConfigPath as null.
        /// </summary>
        public static string ConfigPath_Backup = Path.Combine(ConfigPath, "Backup");
        public static string ConfigPath_Last = Path.Combine(ConfigPath, "Last");

        public const string Config_Directory_Mfr = "Mfr";
        public const string Config_Directory_User = "User";
        public const string Config_Directory_System = "System";
        public const string Config_Directory_Module = "Module";
        public const string Config_Directory_Temp = "Temp";

        /// <summary>
        /// This is a relative segment, User and Default joined with the platform separator, which
        /// is later appended to ConfigPath_Current.
        /// </summary>
        public static string Config_Directory_User_Default = Path.Combine(Config_Directory_User, "Default");
        public static string Config_Directory_User_Custom = Path.Combine(Config_Directory_User, "Custom");

        // Current 相对目录
        public static string ConfigPath_Current_Mfr = Path.Combine(ConfigPath_Current, Config_Directory_Mfr);
        public static string ConfigPath_Current_User_Default = Path.Combine(ConfigPath_Current, Config_Directory_User_Default);
        public static string ConfigPath_Current_User_Custom = Path.Combine(ConfigPath_Current, Config_Directory_User_Custom);

        //PPI配置文件的相对路径
        public static Dictionary<ConfigFileName, string> ConfigFileName_RelativePath = new Dictionary<ConfigFileName, string>
        {
            { ConfigFileName.ProductInfo,Path.Combine("ProductInfo")},
            { ConfigFileName.Instruction,Path.Combine("Instruction")},
            { ConfigFileName.Personalization, Path.Combine(Config_Directory_System, "Personalization") },
            { ConfigFileName.LAN,Path.Combine(Config_Directory_System,"LAN")},
            { ConfigFileName.WLAN,Path.Combine(Config_Directory_System,"WLAN")},
            { ConfigFileName.RS232, Path.Combine(Config_Directory_System,"RS232")},
            { ConfigFileName.GPIB,Path.Combine(Config_Directory_System,"GPIB")},
            { ConfigFileName.Protocol, Path.Combine(Config_Directory_System, "Protocol") },
            { ConfigFileName.Service, Path.Combine(Config_Directory_System, "Service") },
            { ConfigFileName.CustomPressureUnit, Path.Combine(Config_Directory_System,"CustomPressureUnit") }
        };

        /// <summary>
        /// 检测软件所在目录
        /// </summary>
        public static string ScreenCheckPath = $"{ConfigDefine.ToolsPath}\\ZALVOTRA.ScreenCheck";
        /// <summary>
        /// Holds a bare file name with no directory part.
        /// </summary>
        public static string ScreenCheckFile = "ZALVOTRA.ScreenCheck.exe";

        /// <summary>
        /// A single process-wide object exposed for callers to lock on, and nothing in this class
        /// locks it.
        /// </summary>
        public static object LockObj = new object();
    }
}
