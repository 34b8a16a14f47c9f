/*
 * Catalogs each diagnosable parameter as a struct value holding a numeric Id, the DiagnosticModule
 * it belongs to, a display name and an optional failure message. The static constructor builds
 * every instance once. The static properties hand out copies, and the list methods group those
 * copies for selection, each list starting with the "all" entry. Identity rests on Id alone:
 * equality, inequality and hashing ignore module, name and message. Parse maps an Id back to an
 * instance by scanning GetTypeList. Ids fall into bands: 1000 for "all", 1001–1015 for the system
 * board, 1016–1026 for the IPC board, 2000–2003 for Zigbee, and 2100 and 2200 for the two 485
 * links.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
	/// <summary>
	/// Because this is a struct, a value read from a static property is a copy. The property
	/// setters are public, so a caller may change its own copy without touching the catalog held in
	/// the private static fields.
	/// </summary>
	public struct DiagnosticModuleParameters
	{
		/// <summary>
		/// 全部Id
		/// </summary>
		public const int _IdOfAllModuleParameters = 1000;

		/// <summary>
		/// 系统电源电压Id
		/// </summary>
		public const int _IdOfSystemPowerVoltage = 1001;

		/// <summary>
		/// 系统12V电源电压Id
		/// </summary>
		public const int _IdOfSystem12VPowerVoltage = 1002;

		/// <summary>
		/// 系统3.3V电源电压Id
		/// </summary>
		public const int _IdOfSystem3Dot3VPowerVoltage = 1003;

		/// <summary>
		/// 系统5VA电源电压Id
		/// </summary>
		public const int _IdOfSystem5VAPowerVoltage = 1004;

		/// <summary>
		/// 系统5VB电源电压Id
		/// </summary>
		public const int _IdOfSystem5VBPowerVoltage = 1005;

		/// <summary>
		/// 内嵌盒A通道5V Id
		/// </summary>
		public const int _IdOfEmbBoxA5VPower = 1006;

		/// <summary>
		/// 内嵌盒B通道5V Id
		/// </summary>
		public const int _IdOfEmbBoxB5VPower = 1007;

		/// <summary>
		/// 内嵌盒通道系统24V Id
		/// </summary>
		public const int _IdOfEmbBox24VPower = 1008;

		/// <summary>
		/// 外联盒通道系统24V Id
		/// </summary>
		public const int _IdOfOReBox24VPower = 1009;

		/// <summary>
		/// 系统24V电源电压 Id
		/// </summary>
		public const int _IdOfSys24VPowerVoltage = 1010;

		/// <summary>
		/// 数字3.3V电源电压 Id
		/// </summary>
		public const int _IdOfDg3p3VPowerVoltage = 1011;

		/// <summary>
		/// MCU温度 Id
		/// </summary>
		public const int _IdOfMcuTemperature = 1012;

		/// <summary>
		/// 系统12V电源电压 Id
		/// </summary>
		public const int _IdOfSys12VPowerVoltage = 1013;

		/// <summary>
		/// 系统内嵌A通道5V电源电压Id
		/// </summary>
		public const int _IdOfSysEmbBoxA5VPowerVoltage = 1014;

		/// <summary>
		/// 系统内嵌B通道5V电源电压Id
		/// </summary>
		public const int _IdOfSysEmbBoxB5VPowerVoltage = 1015;

		/// <summary>
		/// CPU电压
		/// </summary>
		public const int _IdOfIPCVCoreVoltage = 1016;

		/// <summary>
		/// 5.5V电压
		/// </summary>
		public const int _IdOfIPCVCC5VVoltage = 1017;

		/// <summary>
		/// 3.3V电压
		/// </summary>
		public const int _IdOfIPCVCC3VVoltage = 1018;

		/// <summary>
		/// BIOS电压
		/// </summary>
		public const int _IdOfIPCVBATVoltage = 1019;

		/// <summary>
		/// 5V电压
		/// </summary>
		public const int _IdOfIPCV5Voltage = 1020;

		/// <summary>
		/// 5VSB电压
		/// </summary>
		public const int _IdOfIPCVSB5VVoltage = 1021;

		/// <summary>
		/// 总电源电压
		/// </summary>
		public const int _IdOfIPCV12Voltage = 1022;

		/// <summary>
		/// 内存电压
		/// </summary>
		public const int _IdOfIPCVDIMMVoltage = 1023;

		/// <summary>
		/// 3VSB电压
		/// </summary>
		public const int _IdOfIPCVSB3VVoltage = 1024;

		/// <summary>
		/// CPU温度
		/// </summary>
		public const int _IdOfIPCCPUTemperature = 1025;

		/// <summary>
		/// 芯片组温度
		/// </summary>
		public const int _IdOfIPCChipsetTemperature = 1026;

		/// <summary>
		/// Zigbee建网 创建通信实例 Id
		/// </summary>
		public const int _IdOfZigbeeBuildingCreateInstance = 2000;

		/// <summary>
		/// Zigbee建网 获取芯片配置 Id
		/// </summary>
		public const int _IdOfZigbeeBuildingGetConfig = 2001;

		/// <summary>
		/// Zigbee建网 设置芯片 Id
		/// </summary>
		public const int _IdOfZigbeeBuildingSetConfig = 2002;

		/// <summary>
		/// Zigbee建网 重置芯片 Id
		/// </summary>
		public const int _IdOfZigbeeBuildingResetChip = 2003;

		/// <summary>
		/// 内部485
		/// </summary>
		public const int _IdOfEmbed485CreateInstance = 2100;

		/// <summary>
		/// 外部485
		/// </summary>
		public const int _IdOfExternal485CreateInstance = 2200;

		/// <summary>
		/// Id
		/// </summary>
		public int Id
		{
			// Id is the whole identity used by ==, != , Equals, GetHashCode and Parse. Changing it
			// on a copy changes what that copy equals.
			get;
			set;
		}

		/// <summary>
		/// 模块
		/// </summary>
		public DiagnosticModule Module
		{
			// Every instance built in the static constructor carries one of the four
			// DiagnosticModule values. Only default(DiagnosticModuleParameters) has a default
			// module with Id 0.
			get;
			set;
		}

		/// <summary>
		/// 错误信息
		/// </summary>
		public string ErrorMessage
		{
			// Entries built without a message get the constructor's default empty string, not
			// null. Only the default struct value holds null here.
			get;
			set;
		}

		/// <summary>
		/// 资源文件名
		/// </summary>
		public string ResxName
		{
			// ResxName is what ToString shows, and it is not unique. The four Zigbee entries all
			// read "Zigbee建网", and 1002 and 1013 both read "系统12V电源电压". Tell such entries apart by
			// Id.
			get;
			set;
		}

		/// <summary>
		/// This field and the static fields below are assigned only in the static constructor. The
		/// public static properties return copies of them.
		/// </summary>
		private static DiagnosticModuleParameters _AllModuleParameters;

		private static DiagnosticModuleParameters _SystemPowerVoltage;

		private static DiagnosticModuleParameters _System12VPowerVoltage;

		private static DiagnosticModuleParameters _System3Dot3VPowerVoltage;

		private static DiagnosticModuleParameters _System5VAPowerVoltage;

		private static DiagnosticModuleParameters _System5VBPowerVoltage;

		private static DiagnosticModuleParameters _EmbBoxA5VPower;

		private static DiagnosticModuleParameters _EmbBoxB5VPower;

		private static DiagnosticModuleParameters _EmbBox24VPower;

		private static DiagnosticModuleParameters _OReBox24VPower;

		private static DiagnosticModuleParameters _Sys24VPowerVoltage;

		private static DiagnosticModuleParameters _Dg3p3VPowerVoltage;

		private static DiagnosticModuleParameters _McuTemperature;

		private static DiagnosticModuleParameters _Sys12VPowerVoltage;

		private static DiagnosticModuleParameters _SysEmbBoxA5VPowerVoltage;

		private static DiagnosticModuleParameters _SysEmbBoxB5VPowerVoltage;

		private static DiagnosticModuleParameters _IPCVCoreVoltage;

		private static DiagnosticModuleParameters _IPCVCC5VVoltage;

		private static DiagnosticModuleParameters _IPCVCC3VVoltage;

		private static DiagnosticModuleParameters _IPCVBATVoltage;

		private static DiagnosticModuleParameters _IPCV5Voltage;

		private static DiagnosticModuleParameters _IPCVSB5VVoltage;

		private static DiagnosticModuleParameters _IPCV12Voltage;

		private static DiagnosticModuleParameters _IPCVDIMMVoltage;

		private static DiagnosticModuleParameters _IPCVSB3VVoltage;

		private static DiagnosticModuleParameters _IPCCPUTemperature;

		private static DiagnosticModuleParameters _IPCChipsetTemperature;

		private static DiagnosticModuleParameters _ZigbeeBuildingCreateInstance;

		private static DiagnosticModuleParameters _ZigbeeBuildingGetConfig;

		private static DiagnosticModuleParameters _ZigbeeBuildingSetConfig;

		private static DiagnosticModuleParameters _ZigbeeBuildingResetChip;

		private static DiagnosticModuleParameters _Embed485CreateInstance;

		private static DiagnosticModuleParameters _External485CreateInstance;

		/// <summary>
		/// 全部
		/// </summary>
		public static DiagnosticModuleParameters AllModuleParameters => _AllModuleParameters;

		/// <summary>
		/// 系统电源电压
		/// </summary>
		public static DiagnosticModuleParameters SystemPowerVoltage => _SystemPowerVoltage;

		/// <summary>
		/// 系统12V电源电压
		/// </summary>
		public static DiagnosticModuleParameters System12VPowerVoltage => _System12VPowerVoltage;

		/// <summary>
		/// 系统3.3V电源电压
		/// </summary>
		public static DiagnosticModuleParameters System3Dot3VPowerVoltage => _System3Dot3VPowerVoltage;

		/// <summary>
		/// 系统5VA电源电压
		/// </summary>
		public static DiagnosticModuleParameters System5VAPowerVoltage => _System5VAPowerVoltage;

		/// <summary>
		/// 系统5VB电源电压
		/// </summary>
		public static DiagnosticModuleParameters System5VBPowerVoltage => _System5VBPowerVoltage;

		/// <summary>
		/// 内嵌盒A通道5V
		/// </summary>
		public static DiagnosticModuleParameters EmbBoxA5VPower => _EmbBoxA5VPower;

		/// <summary>
		/// 内嵌盒B通道5V
		/// </summary>
		public static DiagnosticModuleParameters EmbBoxB5VPower => _EmbBoxB5VPower;

		/// <summary>
		/// 内嵌盒通道系统24V
		/// </summary>
		public static DiagnosticModuleParameters EmbBox24VPower => _EmbBox24VPower;

		/// <summary>
		/// 外联盒通道系统24V
		/// </summary>
		public static DiagnosticModuleParameters OReBox24VPower => _OReBox24VPower;

		/// <summary>
		/// 系统24V电源电压
		/// </summary>
		public static DiagnosticModuleParameters Sys24VPowerVoltage => _Sys24VPowerVoltage;

		/// <summary>
		/// 数字3.3V电源电压
		/// </summary>
		public static DiagnosticModuleParameters Dg3p3VPowerVoltage => _Dg3p3VPowerVoltage;

		/// <summary>
		/// MCU温度
		/// </summary>
		public static DiagnosticModuleParameters McuTemperature => _McuTemperature;

		/// <summary>
		/// 系统12V电源电压
		/// </summary>
		public static DiagnosticModuleParameters Sys12VPowerVoltage => _Sys12VPowerVoltage;

		/// <summary>
		/// 系统内嵌A通道5V电源电压
		/// </summary>
		public static DiagnosticModuleParameters SysEmbBoxA5VPowerVoltage => _SysEmbBoxA5VPowerVoltage;

		/// <summary>
		/// 系统内嵌B通道5V电源电压
		/// </summary>
		public static DiagnosticModuleParameters SysEmbBoxB5VPowerVoltage => _SysEmbBoxB5VPowerVoltage;

		/// <summary>
		/// CPU电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVCoreVoltage => _IPCVCoreVoltage;

		/// <summary>
		/// 5.5V电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVCC5VVoltage => _IPCVCC5VVoltage;

		/// <summary>
		/// 3.3V电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVCC3VVoltage => _IPCVCC3VVoltage;

		/// <summary>
		/// BIOS电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVBATVoltage => _IPCVBATVoltage;

		/// <summary>
		/// 5V电压
		/// </summary>
		public static DiagnosticModuleParameters IPCV5Voltage => _IPCV5Voltage;

		/// <summary>
		/// 5VSB电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVSB5VVoltage => _IPCVSB5VVoltage;

		/// <summary>
		/// 总电源电压
		/// </summary>
		public static DiagnosticModuleParameters IPCV12Voltage => _IPCV12Voltage;

		/// <summary>
		/// 内存电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVDIMMVoltage => _IPCVDIMMVoltage;

		/// <summary>
		/// 3VSB电压
		/// </summary>
		public static DiagnosticModuleParameters IPCVSB3VVoltage => _IPCVSB3VVoltage;

		/// <summary>
		/// CPU温度
		/// </summary>
		public static DiagnosticModuleParameters IPCCPUTemperature => _IPCCPUTemperature;

		/// <summary>
		/// 芯片组温度
		/// </summary>
		public static DiagnosticModuleParameters IPCChipsetTemperature => _IPCChipsetTemperature;

		/// <summary>
		/// Zigbee建网 创建通信实例
		/// </summary>
		public static DiagnosticModuleParameters ZigbeeBuildingCreateInstance => _ZigbeeBuildingCreateInstance;

		/// <summary>
		/// Zigbee建网 获取芯片配置 Id
		/// </summary>
		public static DiagnosticModuleParameters ZigbeeBuildingGetConfig => _ZigbeeBuildingGetConfig;

		/// <summary>
		/// Zigbee建网 设置芯片
		/// </summary>
		public static DiagnosticModuleParameters ZigbeeBuildingSetConfig => _ZigbeeBuildingSetConfig;

		/// <summary>
		/// Zigbee建网 重置芯片
		/// </summary>
		public static DiagnosticModuleParameters ZigbeeBuildingResetChip => _ZigbeeBuildingResetChip;

		/// <summary>
		/// 内部485
		/// </summary>
		public static DiagnosticModuleParameters Embed485CreateInstance => _Embed485CreateInstance;

		/// <summary>
		/// 外部485
		/// </summary>
		public static DiagnosticModuleParameters External485CreateInstance => _External485CreateInstance;

		/// <summary>
		/// The Ids below are the constants above. Reading DiagnosticModule's static properties runs
		/// its static constructor first, so Module is never the default here.
		/// </summary>
		static DiagnosticModuleParameters()
		{
			// The "all" entry uses Id 1000, the same number as DiagnosticModule.ALLMODULE. The two
			// types never compare equal, because Equals checks the runtime type first.
			_AllModuleParameters = new DiagnosticModuleParameters(_IdOfAllModuleParameters, "全部", DiagnosticModule.AllModule);
			// Ids 1001–1009 are the system-board entries that carry a failure message, ending in
			// "异常" or "过载…故障". Screens can show it directly.
			_SystemPowerVoltage = new DiagnosticModuleParameters(_IdOfSystemPowerVoltage, "系统总电源电压", DiagnosticModule.SystemBoard, "系统总电源电压异常");
			_System12VPowerVoltage = new DiagnosticModuleParameters(_IdOfSystem12VPowerVoltage, "系统12V电源电压", DiagnosticModule.SystemBoard, "系统12V电源电压异常");
			_System3Dot3VPowerVoltage = new DiagnosticModuleParameters(_IdOfSystem3Dot3VPowerVoltage, "系统3.3V电源电压", DiagnosticModule.SystemBoard, "系统3.3V电源电压异常");
			_System5VAPowerVoltage = new DiagnosticModuleParameters(_IdOfSystem5VAPowerVoltage, "系统5VA电源电压", DiagnosticModule.SystemBoard, "系统5VA电源电压异常");
			_System5VBPowerVoltage = new DiagnosticModuleParameters(_IdOfSystem5VBPowerVoltage, "系统5VB电源电压", DiagnosticModule.SystemBoard, "系统5VB电源电压异常");
			_EmbBoxA5VPower = new DiagnosticModuleParameters(_IdOfEmbBoxA5VPower, "内嵌盒A通道5V", DiagnosticModule.SystemBoard, "内嵌盒A通道5V过载故障");
			_EmbBoxB5VPower = new DiagnosticModuleParameters(_IdOfEmbBoxB5VPower, "内嵌盒B通道5V", DiagnosticModule.SystemBoard, "内嵌盒B通道5V过载故障");
			_EmbBox24VPower = new DiagnosticModuleParameters(_IdOfEmbBox24VPower, "内嵌盒通道系统24V", DiagnosticModule.SystemBoard, "内嵌盒通道系统24V过载电源故障");
			_OReBox24VPower = new DiagnosticModuleParameters(_IdOfOReBox24VPower, "外联盒通道系统24V", DiagnosticModule.SystemBoard, "外联盒通道系统24V过载电源故障");
			// From Id 1010 onward, the board entries are built without a message, so ErrorMessage
			// is the empty string for 1010–1026.
			_Sys24VPowerVoltage = new DiagnosticModuleParameters(_IdOfSys24VPowerVoltage, "系统24V电源电压", DiagnosticModule.SystemBoard);
			_Dg3p3VPowerVoltage = new DiagnosticModuleParameters(_IdOfDg3p3VPowerVoltage, "数字3.3V电源电压", DiagnosticModule.SystemBoard);
			_McuTemperature = new DiagnosticModuleParameters(_IdOfMcuTemperature, "MCU温度", DiagnosticModule.SystemBoard);
			_Sys12VPowerVoltage = new DiagnosticModuleParameters(_IdOfSys12VPowerVoltage, "系统12V电源电压", DiagnosticModule.SystemBoard);
			_SysEmbBoxA5VPowerVoltage = new DiagnosticModuleParameters(_IdOfSysEmbBoxA5VPowerVoltage, "系统内嵌A通道5V电源电压", DiagnosticModule.SystemBoard);
			_SysEmbBoxB5VPowerVoltage = new DiagnosticModuleParameters(_IdOfSysEmbBoxB5VPowerVoltage, "系统内嵌B通道5V电源电压", DiagnosticModule.SystemBoard);
			// IPC-board entries use Ids 1016–1026 and belong to DiagnosticModule.IPCBoard. This is
			// the same block GetIPCBoardList returns after the "all" entry.
			_IPCVCoreVoltage = new DiagnosticModuleParameters(_IdOfIPCVCoreVoltage, "CPU电压", DiagnosticModule.IPCBoard);
			_IPCVCC5VVoltage = new DiagnosticModuleParameters(_IdOfIPCVCC5VVoltage, "5.5V电压", DiagnosticModule.IPCBoard);
			_IPCVCC3VVoltage = new DiagnosticModuleParameters(_IdOfIPCVCC3VVoltage, "3.3V电压", DiagnosticModule.IPCBoard);
			_IPCVBATVoltage = new DiagnosticModuleParameters(_IdOfIPCVBATVoltage, "BIOS电压", DiagnosticModule.IPCBoard);
			_IPCV5Voltage = new DiagnosticModuleParameters(_IdOfIPCV5Voltage, "5V电压", DiagnosticModule.IPCBoard);
			_IPCVSB5VVoltage = new DiagnosticModuleParameters(_IdOfIPCVSB5VVoltage, "5VSB电压", DiagnosticModule.IPCBoard);
			_IPCV12Voltage = new DiagnosticModuleParameters(_IdOfIPCV12Voltage, "总电源电压", DiagnosticModule.IPCBoard);
			_IPCVDIMMVoltage = new DiagnosticModuleParameters(_IdOfIPCVDIMMVoltage, "内存电压", DiagnosticModule.IPCBoard);
			_IPCVSB3VVoltage = new DiagnosticModuleParameters(_IdOfIPCVSB3VVoltage, "3VSB电压", DiagnosticModule.IPCBoard);
			_IPCCPUTemperature = new DiagnosticModuleParameters(_IdOfIPCCPUTemperature, "CPU温度", DiagnosticModule.IPCBoard);
			_IPCChipsetTemperature = new DiagnosticModuleParameters(_IdOfIPCChipsetTemperature, "芯片组温度", DiagnosticModule.IPCBoard);
			// The four Zigbee entries share one display name. Only the Id and the message, which
			// names the failed step, differ between them.
			_ZigbeeBuildingCreateInstance = new DiagnosticModuleParameters(_IdOfZigbeeBuildingCreateInstance, "Zigbee建网", DiagnosticModule.CommunicationModule, "创建通信实例失败");
			_ZigbeeBuildingGetConfig = new DiagnosticModuleParameters(_IdOfZigbeeBuildingGetConfig, "Zigbee建网", DiagnosticModule.CommunicationModule, "获取芯片配置失败");
			_ZigbeeBuildingSetConfig = new DiagnosticModuleParameters(_IdOfZigbeeBuildingSetConfig, "Zigbee建网", DiagnosticModule.CommunicationModule, "设置芯片失败");
			_ZigbeeBuildingResetChip = new DiagnosticModuleParameters(_IdOfZigbeeBuildingResetChip, "Zigbee建网", DiagnosticModule.CommunicationModule, "重置芯片失败");
			// The 485 Ids, 2100 and 2200, leave gaps after 2003. Ids are therefore not contiguous,
			// and lookups go through Parse's list scan rather than an offset.
			_Embed485CreateInstance = new DiagnosticModuleParameters(_IdOfEmbed485CreateInstance, "内部485", DiagnosticModule.CommunicationModule, "初始化内部485失败");
			_External485CreateInstance = new DiagnosticModuleParameters(_IdOfExternal485CreateInstance, "外部485", DiagnosticModule.CommunicationModule, "初始化外部485失败");
		}

		/// <summary>
		/// The constructor is private, so the static constructor is the only place instances with
		/// real data are made. When the message is omitted, errorMessage defaults to "".
		/// </summary>
		private DiagnosticModuleParameters(int id, string resxName, DiagnosticModule module, string errorMessage = "")
		{
			Id = id;
			Module = module;
			ErrorMessage = errorMessage;
			ResxName = resxName;
		}

		/// <summary>
		/// 获取系统板类型列表
		/// </summary>
		/// <returns></returns>
		public static List<DiagnosticModuleParameters> GetSystemBoardList()
		{
			// A new list is built on each call, so callers may add or remove items freely. It
			// holds 16 entries: "all" first, then Ids 1001–1015 in order. Communication and IPC
			// entries are not included.
			return new List<DiagnosticModuleParameters>
			{
				AllModuleParameters,
				SystemPowerVoltage,
				System12VPowerVoltage,
				System3Dot3VPowerVoltage,
				System5VAPowerVoltage,
				System5VBPowerVoltage,
				EmbBoxA5VPower,
				EmbBoxB5VPower,
				EmbBox24VPower,
				OReBox24VPower,
				Sys24VPowerVoltage,
				Dg3p3VPowerVoltage,
				McuTemperature,
				Sys12VPowerVoltage,
				SysEmbBoxA5VPowerVoltage,
				SysEmbBoxB5VPowerVoltage
			};
		}

		/// <summary>
		/// 获取工控板类型列表
		/// </summary>
		/// <returns></returns>
		public static List<DiagnosticModuleParameters> GetIPCBoardList()
		{
			// A new list on each call, with 12 entries: "all" first, then Ids 1016–1026 in order.
			// No method here returns a list of only the communication entries, which appear only
			// in GetTypeList.
			return new List<DiagnosticModuleParameters>
			{
				AllModuleParameters,
				IPCVCoreVoltage,
				IPCVCC5VVoltage,
				IPCVCC3VVoltage,
				IPCVBATVoltage,
				IPCV5Voltage,
				IPCVSB5VVoltage,
				IPCV12Voltage,
				IPCVDIMMVoltage,
				IPCVSB3VVoltage,
				IPCCPUTemperature,
				IPCChipsetTemperature
			};
		}

		/// <summary>
		/// 获取类型列表
		/// </summary>
		/// <returns></returns>
		public static List<DiagnosticModuleParameters> GetTypeList()
		{
			// This list is also the lookup table for Parse, so an entry left out here cannot be
			// parsed.
			return new List<DiagnosticModuleParameters>
			{
				AllModuleParameters,
				SystemPowerVoltage,
				System12VPowerVoltage,
				System3Dot3VPowerVoltage,
				System5VAPowerVoltage,
				System5VBPowerVoltage,
				EmbBoxA5VPower,
				EmbBoxB5VPower,
				EmbBox24VPower,
				OReBox24VPower,
				Sys24VPowerVoltage,
				Dg3p3VPowerVoltage,
				McuTemperature,
				Sys12VPowerVoltage,
				SysEmbBoxA5VPowerVoltage,
				SysEmbBoxB5VPowerVoltage,
				IPCVCoreVoltage,
				IPCVCC5VVoltage,
				IPCVCC3VVoltage,
				IPCVBATVoltage,
				IPCV5Voltage,
				IPCVSB5VVoltage,
				IPCV12Voltage,
				IPCVDIMMVoltage,
				IPCVSB3VVoltage,
				IPCCPUTemperature,
				IPCChipsetTemperature,
				ZigbeeBuildingCreateInstance,
				ZigbeeBuildingGetConfig,
				ZigbeeBuildingSetConfig,
				ZigbeeBuildingResetChip,
				Embed485CreateInstance,
				External485CreateInstance
			};
		}

		/// <summary>
		/// 重写ToString()方法
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Because names repeat, two different parameters can print the same text. The default
			// struct value prints null.
			return ResxName;
		}

		/// <summary>
		/// 等号运算符
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>

		public static bool operator ==(DiagnosticModuleParameters p1, DiagnosticModuleParameters p2)
		{
			// Only Id is compared. System12VPowerVoltage == Sys12VPowerVoltage is false (1002 vs
			// 1013) even though their names match. A copy with a changed Module is still equal to
			// the original.
			return p1.Id == p2.Id;
		}

		/// <summary>
		/// 不等于运算符
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static bool operator !=(DiagnosticModuleParameters p1, DiagnosticModuleParameters p2)
		{
			// This is the exact negation of the Id test in ==, so the two operators always agree.
			return !(p1.Id == p2.Id);
		}

		/// <summary>
		/// 重写Equals()方法
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// This initial default is overwritten before it is read on the matching path.
			DiagnosticModuleParameters param = default(DiagnosticModuleParameters);
			try
			{
				// Only a boxed DiagnosticModuleParameters passes. Null, a DiagnosticModule with
				// the same Id, or a raw int all return false.
				if (obj is DiagnosticModuleParameters)
				{
					param = (DiagnosticModuleParameters)obj;
					return Id == param.Id;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 重写GetHashCode()方法
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash is the Id itself, which matches Equals. Distinct Ids never collide in a
			// dictionary or set, and equal Ids always share a bucket.
			return Id;
		}

		/// <summary>
		/// 转换
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DiagnosticModuleParameters Parse(int id)
		{
			// Each call builds the full 33-entry list from GetTypeList and scans it in order. Any
			// entry missing from that list can never be returned.
			List<DiagnosticModuleParameters> typeList = GetTypeList();
			// A match returns the catalog value, for example Parse(2001) gives
			// ZigbeeBuildingGetConfig. An unknown Id such as 1027 gives
			// default(DiagnosticModuleParameters): Id 0, a default module, and null name and
			// message. Because no catalog entry uses Id 0, a result with Id 0 marks a miss.
			return typeList.FirstOrDefault((DiagnosticModuleParameters t) => t.Id == id);
		}
	}
}
