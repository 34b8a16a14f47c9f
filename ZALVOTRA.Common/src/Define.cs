using System;
using System.Dynamic;
using System.IO;

namespace ZALVOTRA.Common
{
    /// <summary>
    /// No member has an explicit value, so each number is its position (Unkown 0, ReplyResult 1,
    /// InitModules 2, …). Inserting or removing a member shifts every later number wherever the
    /// number is stored or sent.
    /// </summary>
    public enum MethodName
    {
        Unkown,
        ReplyResult,
        InitModules,
        SetModuleInfo,
        GetPUnits,
        GetPUnitsByModuleId,
        SetZeroByModuleId,
        PUnitsConverter,
        SetExtendInfo,
        GetProductInfo,//获取产品信息
        SetProductInfo,//设置产品信息
        GetTUnits,
        GetTUnitsByModuleId,
        SetFunctionItemIndex,
        NngRemoteCommandExecute,
        RestExtendInfo,
        GetModuleVersions,
        GetModuleByModuleId,

        /**************声音亮度设置**********/
        GetVolume,
        SetVolume,
        GetBright,
        SetBright,

        GetEthernets,
        ResetZero,

        Restore,

        #region 校准

        GetCalState,     
        CalStart,
        CalLowpoint,    
        CalMidpoint,    
        CalHighpoint,
        CalAbort,
        CalSubmit,  
        SetCalDate,
        CalSubmitWithDate,
        GetCalDate,//获取校准日期

        #endregion

        SetEthernetAsync,
        SetPUnitConfig, //设置压力单位配置
        GetPUnitConfig,//获取压力单位配置
        SetTUnitConfig, //设置温度单位配置
        GetTUnitConfig, //获取温度单位配置
        GetPUnitConfigByModuleId,//获取压力单位配置(模块id）
        GetTUnitConfigByModuleId,

        GetSystemInitialization,//获取系统初始化

        SetATMSetting,//WLAN设置选择项
        WlanTurnOnOrOff,//WLAN开关
        GetWlanPoints,//获取ATM列表
        DisConnectPoint,//WLAN断开链接
        DeleteProfilePoint,//WLAN去连接
        ConnectPoint, //WLAN链接
        GetATMSettingList,
        ConfigBackup,
        ConfigRestore,
        ConfigRestoreFromLast,
        ConfigUnZip,

        SetWLANEthernet,//设置以太网配置

        #region WLAN.配置

        SetTempFilter,//温补滤波配置
        RestFilterConfig,//恢复滤波生产配置
        SetTempStability,//温补稳态配置
        RestStablilityConfig,//恢复稳态生产配置
        SetTempReadingRate,//温补测量速率
        ResetReadingRateConfig,//恢复测量速率生产配置

        GetAdvancedConfig,//高级配置

        #endregion

        GetDateTimeFormat,

        SetSystemTime,//设置系统时间
        SetDateTimeFormat,//设置年月日格式
        SetSystemDate,//设置系统日期
        GetSystemLanguage,
        SetSystemLanguage,

        GetFeatrueConfig,
        SetFeatrueConfig,
        SetEnableTouchTone,
        SetEnablePromptTone,
        SetEnableOverRangeAlarmTone,


        #region 模块校准配置

        ReadCalData, //读取模块校准数据
        WriteCalData, //写入模块校准数据
        GetOverPressureModuleList, //获取超压模块列表
        GetOverPressureRecords, //获取超压模块超压记录
        SetSystemRateUnit, //设置系统压力变化单位（几秒每次）

        #endregion

        SetSystemTemperatureUnit,//设置系统温度单位

        GetRateUnit,//获取压力变化单位

        GetCustomPressurUnitList,//自定义压力单位
        SetCustomPressurUnit,
        #region 恢复出厂设置

        SystemReset,//恢复出厂设置

        #endregion

        /****************************压阻式模块配置**********************/

        GetCalPointList,
        ReadCalPointList,//获取设点
        ReadModuleCalPointList,//读取模块设点
        WriteCalPoint,//写入校准点

        HTModuleDeleteCalPoint,
        HTModuleDeleteCalData,
        HTModuleConfirmCal,
        HTModuleSaveAllCalInfo,
        HTModuleClearCalCount,
        HTModuleReadCalData,
        HTModuleReadDefaultCalData,
        HTModuleCalAllPoints,
        HTModuleCalPoint,
        HTModuleResetZero,
        HTModuleStart,

        StopShutDown,
        ShutDown,
        /// <summary>
        /// 打开电池供电
        /// </summary>
        OpenBatteryPowerSupply,
        /// <summary>
        /// 重启PPI
        /// </summary>
        RestartZALVOTRA,

        SetScreenLock,          //设置屏幕锁定
        GetSystemLanguageConfig,
        SetSystemLanguageConfig,
        GetScreenLock,
        GetLowPower,            //获取低功耗
        SetLowPower,            //设置低功耗
        GetNngModuleInfo,       //获取通道信息，用于Ppi批量命令

        GetIsPressureTypeDisplayFullName,//获取压力类型是否显示全称
        SetIsPressureTypeDisplayFullName,//设置压力类型是否显示全称

        GetRS232,//获取RS232信息
        SetRS232,//设置RS232信息
        ScanWlanPoints,//扫描WLAN点

        SetProcesslogo,//上传开机图
        GetProtocolList,//获取协议列表
        GetProtocol,//获取协议
        SetProtocol,//设置协议

        Mod_ReadTestResult,

        Mod_WriteTestResult,

        Mod_ShutdownScreenCheck,
        Mod_StartUpScreenCheck,
        Mod_GoBack,
        Mod_LightTest,//屏幕检测 亮度检测
        Mod_AudioTest,//屏幕检测 音频检测
        Mod_DeadPixelsTest,//屏幕检测 坏点检测
        Mod_TouchTest,//屏幕检测 触摸检测

        GetUDiskList,
        GetTimeZoneList,//获取时区列表
        GetTimeZone,//获取时区信息
        SetTimeZone,//设置时区信息
        GetDeviceMonitorCount,//获取已绑定数量

        GetHeightCorrectionValue,//获取高度修正信息
        SetPowerSavingMode,//设置节电模式
        GetGPIB,//获取GPIB信息
        SetGPIB,//设置GPIB信息
        None,
        AllModuleTurnOn,//打开所有模块（主界面）
        OverrangeWarningSwitch,//超量程报警开关（主界面）
    }

    /// <summary>
    /// 模块类型。
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// 未知。
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// 电。
        /// </summary>
        Electrical = 1,

        /// <summary>
        /// 压力。
        /// </summary>
        Pressure = 10,

        /// <summary>
        /// 温度。
        /// </summary>
        Temperature = 20,
        /// <summary>
        /// 湿度
        /// </summary>
        Humidity = 30,
        /// <summary>
        /// 虚拟通道（主界面）
        /// </summary>
        Virtual = 40
    }

    /// <summary>
    /// 消息主题。
    /// </summary>
    public enum Topic
    {
        /// <summary>
        /// Numbers here are explicit, so order does not matter, but a new topic needs an unused
        /// number. Same-named members in MethodName have unrelated positional
        /// numbers.
        /// </summary>
        Unkown = 0,
        LiveData = 1,
        LiveDataList = 2,

        /// <summary>
        /// 模块信息。
        /// </summary>
        MoudelInfo = 3,
        Ethernet = 4,
        ATMValueUpdateMsg = 5,//WLAN变化
        EthernetIPAddressChanged = 6,

        /// <summary>
        /// 电池信息刷新。
        /// </summary>
        BatteryInfoUpdated = 7,
        /// <summary>
        /// 电池在线状态改变
        /// </summary>
        BatteryOnlineStatusChanged = 8,
        /// <summary>
        /// WLAN启动-关闭
        /// </summary>
        Wlan = 9,

        /// <summary>
        /// WIFI 变化包括IP
        /// </summary>
        Wifi = 10,

        /// <summary>
        /// GPIB变化包括IP
        /// </summary>
        GPIB = 11,

        UsbStorageInserted = 12,
        UsbStorageRemoved = 13,

        /// <summary>
        /// DIO 变化
        /// </summary>
        DIO = 14,

        /// <summary>
        /// 电量
        /// </summary>
        SYS_POWER_UPDATE = 15,
        SYS_POWER_ON = 16,
        PowerOff = 17,

        /// <summary>
        /// 公共系统信息
        /// </summary>
        SYS_SYSTEM_INFO_UPDATED=18,

        /// <summary>
        /// 更新协议信息
        /// </summary>
        SystemProtocolINfo=19,
        /// <summary>
        /// 更新RS232信息
        /// </summary>
        SystemRS232INfo=20,

        /// <summary>
        /// 显示菜单
        /// </summary>
        ScreenCheckBack=21,

        /// <summary>
        /// 进入屏幕检测坏点
        /// </summary>
        ScreenCheckDeadPixels=22,

        /// <summary>
        /// 进入屏幕检测音频
        /// </summary>
        ScreenCheckAudio=23,

        /// <summary>
        /// 进入屏幕检测亮度
        /// </summary>
        ScreenCheckLight=24,
    
        /// <summary>
        /// 进入屏幕检测触摸
        /// </summary>
        ScreenCheckTouch=25,
        SYS_POWER_OFF = 26,
        SYS_USB_INSERTED = 27,
        SYS_USB_REMOVED = 28,
        SYS_BATTERY_STATE_CHANGED = 29,
        SYS_BATTERY_UPDATED = 30,
        SYS_NET_ETHERNET_UPDATED = 31,
        SystemPubLive = 32,
        SystemPubEthernet = 33,
        SystemPubWifi = 34,
        SystemPubBattery = 35,
        None = 36,
        // The Remote (ZALVOTRA.Remote.Nng) subscribes to these screen-check topics; no server counterpart.
        ScreenCheckStatus = 37,
        ScreenCheckComplete = 38,
        ScreenCheckData = 39,
        ScreenCheckRunStatus = 40,
        ScreenCheckChecked = 41,
    }

    /// <summary>
    /// 系统远程增强命令Cmd
    /// </summary>
    public enum NngRemoteCommand
    {
        /// <summary>
        /// Only Unkown is numbered. The rest follow by position, so ForwardCommand is 1, GetSN is 2
        /// and GetVersion is 3. Inserting a member renumbers all that follow.
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// 转发命令
        /// </summary>
        ForwardCommand,

        #region 系统

        /// <summary>
        /// 获取记号。
        /// </summary>
        GetSN,

        /// <summary>
        /// 获取版本。
        /// </summary>
        GetVersion,

        /// <summary>
        /// 获取在线通道。
        /// </summary>
        GetOLChannel,

        /// <summary>
        /// 获取压力值。
        /// </summary>
        GetOLChannelPV,

        /// <summary>
        /// 获取通道的全部数据.
        /// </summary>
        GetOLChannel_AllValue,

        /// <summary>
        /// 获取分辨率。
        /// </summary>
        GetOLChannel_Resolution,

        /// <summary>
        /// 设置分辨率。
        /// </summary>
        SetOLChannel_Resolution,

        /// <summary>
        /// 获取单位类型。
        /// </summary>
        GetOLChannel_Unit,

        /// <summary>
        /// 设置单位类型。
        /// </summary>
        SetOLChannel_Unit,

        /// <summary>
        /// 获取滤波。
        /// </summary>
        GetOLChannel_Filter,

        /// <summary>
        /// 设置滤波率。
        /// </summary>
        SetOLChannel_Filter,

        /// <summary>
        /// 获取稳定性。
        /// </summary>
        GetOLChannel_Stability,

        /// <summary>
        /// 设置稳定性。
        /// </summary>
        SetOLChannel_Stability,

        /// <summary>
        /// 获取NULL。
        /// </summary>
        GetOLChannel_Tare,

        /// <summary>
        /// 设置NULL。
        /// </summary>
        SetOLChannel_Tare,

        /// <summary>
        /// 获取高度校准值。
        /// </summary>
        GetOLChannel_PressureHeightCorrection,

        /// <summary>
        /// 设置高度校准值。
        /// </summary>
        SetOLChannel_PressureHeightCorrection,

        /// <summary>
        /// 获取通道模块类型。
        /// </summary>
        GetOLChannel_ModuleType,

        /// <summary>
        /// 获取通道信息。
        /// </summary>
        GetOLChannel_ChannelInfo,

        /// <summary>
        /// 获取通道附加配置。
        /// </summary>
        GetOLChannel_SupplementConfig,

        /// <summary>
        /// 设置通道附加配置。
        /// </summary>
        SetOLChannel_SupplementConfig,

        /// <summary>
        /// 获取压力类型(G,A,S,D)。
        /// </summary>
        GetOnlineChannelPType,

        /// <summary>
        /// 设置压力类型(G,A,S,D)。
        /// </summary>
        SetOnlineChannelPType,

        /// <summary>
        /// 获取计算信息。
        /// </summary>
        GetOLChannel_MeasurementInformation,

        /// <summary>
        /// 获取系统错误队列
        /// </summary>
        GetSystemErrorQueue,

        /// <summary>
        /// 获取设备屏幕锁定状态。
        /// </summary>
        GetSystemScreenLock,

        /// <summary>
        /// 设置设备屏幕锁定状态。
        /// </summary>
        SetSystemScreenLock,

        /// <summary>
        /// 获取电池是否在线(0.没有电池组供电，1.有电池组供电。
        /// </summary>
        GetSystemBatteryOnline,

        /// <summary>
        /// 获取电池信息
        /// </summary>
        GetSystemBatteryInformation,

        #endregion 系统

        /// <summary>
        /// 获取/设置压力类型(G,A,S,D)，服务端的名称。
        /// </summary>
        GetOLChannel_Type,
        SetOLChannel_Type,
    }

    /// <summary>
    /// Three output formats: StringToMD5Hash gives 32 lowercase hex characters, MD5_16Encrypt 16
    /// uppercase, and GetMd5Hash 32 uppercase. Results from different methods only match if
    /// compared without regard to case.
    /// </summary>
    public class MD5Hash
    {
        public static string StringToMD5Hash(string inputString)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // ASCII encoding turns every non-ASCII character into '?', so strings that differ only
            // in those characters hash the same. A null input throws.
            byte[] encryptedBytes = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(inputString));

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < encryptedBytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits with a leading zero, e.g. 0x0A gives
                // "0a".
                sb.AppendFormat("{0:x2}", encryptedBytes[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 16位 MD5 加密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string MD5_16Encrypt(string str)
        {
            // Null is hashed as the empty string instead of throwing.
            if (str == null)
                str = string.Empty;

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Takes digest bytes 4 to 11, the middle 8 of 16, as "AB-CD-…". Removing the dashes
            // leaves 16 hex characters. Encoding.Default varies by runtime and machine, so
            // non-ASCII text can hash differently on different systems.
            var output = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(str)), 4, 8);
            output = output.Replace("-", "");
            return output;
        }

        public static string GetMd5Hash(byte[] byteData)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider crypt = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = crypt.ComputeHash(byteData);
            return BitConverter.ToString(hash).Replace("-", "");
        }

        /// <summary>
        /// 获取md5情。
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string GetMd5Hash(Stream stream)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Hashes from the stream's current position to its end and leaves the stream at the
            // end.
            byte[] hash = md5.ComputeHash(stream);
            return BitConverter.ToString(hash).Replace("-", "");
        }
    }

    public enum ConfigFileName
    {
        ProductInfo,
        Personalization,
        LAN,
        WLAN,
        RS232,
        GPIB,
        Service,
        CustomPressureUnit,
        Protocol,
        Instruction,
        /// <summary>
        /// TimeZones has no entry in ConfigDefine.ConfigFileName_RelativePath, so looking it up
        /// there throws KeyNotFoundException.
        /// </summary>
        TimeZones
    }

    /// <summary>
    /// 通道名称
    /// </summary>
    public enum ChannelName
    {
        /// <summary>
        /// Numbers are zero-based: CH1 is 0 and CH5 is 4. Virtual and NONE follow as 5 and 6.
        /// </summary>
        CH1,
        CH2,
        CH3,
        CH4,
        CH5,
        Virtual,
        NONE,
        Atm,
    }

    public enum NngModuleSettingType
    {
        Unkown = 0,
        PType,
        Unit,
        Resolution,
        ReadingRate,
        Stablility,
        Filtering,
        Tare,
        HeightCorrection,
        VirtualCHCalculate,
        UpdateVirtualRange,//更新虚拟量程
        None = Unkown,
        Ptype = PType,
        Stability = Stablility,
        Filter = Filtering,
        VirtualModule = VirtualCHCalculate,
        VirtualChannelRange = UpdateVirtualRange,
    }

    public enum NngPressureType
    {
        /// <summary>
        /// Unkown is -1, so an unset or default value of this type is G (0), not Unkown.
        /// </summary>
        Unkown = -1, G = 0, A = 1, D = 2, S = 3, Absolute = A,
        Gauge = G, GaugePressure = G, Total = 4, Ambient = 5,
    }

    public enum NngUnitsType
    {
        SI,
        BI
    }

    public enum NngATMSettingType
    {
        Module,
        Fixed,
        None,
        Standard,
        Barometer,
    }

    public enum NngFilterType
    {
        FirstOrder,
        Average,
        FirstOrderFilter = FirstOrder,
        QuickFollow = 2,
        QuickFollowOnly = 3,
        TimeBased = 4,
    }

    public enum NngCalibrationRole
    {
        /// <summary>
        /// Same names as PasswordRole but a different order. Here Manufacturer is 0 and User 1,
        /// while in PasswordRole User is 0 and Manufacturer 1, so converting between them by number
        /// swaps those roles.
        /// </summary>
        Manufacturer, User, Engineer
    }

    /// <summary>
    /// 权限
    /// </summary>
    public enum PasswordRole
    {
        //说明：可根据数字大小判断高低权限
        User, Manufacturer, Engineer, TEe,
        FACTORY = Manufacturer,
        MNGR = Engineer,
    }

    public enum ExtendInfoType
    {
        MaxValue,
        MinValue,
        Average,
        ChangeRate,
        TareValue,
        Temperature,
        Humidity,
        Max = MaxValue,
        MAX = MaxValue,
        Min = MinValue,
        MIN = MinValue,
        Avg = Average,
        AVG = Average,
        RateMax = ChangeRate,
        RateInterval = ChangeRate,
        Tare = TareValue,
    }

    public enum GPIBChangedType
    {
        NewGPIB,
        Address,
    }

    /// <summary>
    /// 序列化方式。
    /// </summary>
    public enum SerializeType : byte
    {
        /// <summary>
        /// JSON。
        /// </summary>
        Json = 0x00,

        /// <summary>
        /// Protobuf。
        /// </summary>
        Protobuf = 0x01,

        /// <summary>
        /// MessagePack。
        /// </summary>
        MessagePack = 0x02,
    }

    /// <summary>
    /// 值计算类型。
    /// </summary>
    public enum VirtualCHCalculateType
    {
        /// <summary>
        /// 平均值
        /// </summary>
        Average,

        /// <summary>
        /// 差值
        /// </summary>
        Difference,
        Differential = Difference,
        Self_TwoParam = Difference,
    }
}
