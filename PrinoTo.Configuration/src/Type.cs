/*
 * Defines the shared enumerations and string constants that the configuration layer uses for
 * measurement, period, gallery, probe, sensor, vendor, host and theme kinds, along with keys for
 * message registration. The types hold no state and carry no behaviour. Several enums pin explicit
 * numeric values, so their integer form matters wherever they are stored, cast or compared.
 */
namespace PrinoTo.Configuration {
    /// <summary>
    /// 测量类型
    /// </summary>
    public enum MeasureType {
        Temperature,
    }

    /// <summary>
    /// With implicit numbering, Day is 0, Week 1, Month 2, Quarter 3 and Year 4.
    /// </summary>
    public enum PeriodType { // 需要注意顺序不能变化, 与UI顺序一致
        Day,
        Week,
        Month,
        Quarter,
        Year
    }
     public enum PhotoGalleryType
    {
        Screenshot, //截图
        Photo,      //现场抓拍
        Other,      //其他
    }

    public enum PictureNamingState {
        /// <summary>
        /// 日期时间命名
        /// </summary>
        DateTime,
        /// <summary>
        /// 自定义从1开始的递增命名
        /// </summary>
        SinceNumber,
    }
    /// <summary>
    /// None is 0 and numbering jumps to 6, so the members after it count on implicitly:
    /// A7_B7_C7_660 is 7, up to A11_30 at 11.
    /// </summary>
    public enum PositiveCoeffType {
        None = 0,
        A6_B6_C6_D6_W660_960 = 6,
        A7_B7_C7_660,
        A8_B8_420,
        A9_B9_232,
        A10_157,
        A11_30
    }
    public enum ProbeConnectorShape
    {
        USB,
        Aviation
    }

    public enum ProbeType {
        Concentrator,
        WirelessProbe,
        PlungerProbe,
        TemperatureSensor,
        PressureSensor,
        HumiditySensor,
    }
    public enum ProductType {
        ConST,
        Telveria,
    }

    /// <summary>
    /// 注册消息特征值变量名
    /// </summary>
    public static class RegisterMessageKey {
        /// <summary>
        /// These are compile-time strings, so renaming a field keeps its key, while editing the
        /// text changes the key that senders and receivers must match.
        /// </summary>
        public const string OpenZigbee = "OpenZigbee";
        public const string UserInfoChange="UserInfoChange";
        public const string TESTTASKDETAILSTESTDATAVIEWMODEL_REFRESHDATA = "TestTaskDetailsTestDataViewModel_RefreshData";

        public const string TESTTASKDETAILSTESTDATAVIEWMODEL_SHOWTESTTASKVIEWDATA = "TestTaskDetailsTestDataViewModel_ShowTestTaskViewData";

        public const string TESTTASKDETAILSTESTDATAVIEWMODEL_REFRESHAPPROVALSTATUS = "TestTaskDetailsTestDataViewModel_RefreshApprovalStatus";
        public const string TESTTASKDETAILSTESTDATAVIEWMODEL_GORECORDMANAGERMOUDLE = "TestTaskDetailsTestDataViewModel_GoRecordManagerMoudle";
        public const string TESTTASKDETAILSTESTDATAVIEWMODEL_REFRESHREPORTDATA = "TestTaskDetailsTestDataViewModel_RefreshReportData";
        public const string CONTROLCENTERVIEWMODEL_OPENDEVELOPERPAGE = "ControlCenterViewModel_OpenDeveloperPage";
        public const string DIAGNOSISSERVICE_ADDDIAGNOSISITEM = "DiagnosisService_AddDiagnosisItem";
        public const string TESTTASKVIEWMODEL_REFRESHDATA = "TestTaskViewModel_RefreshData";
        /// <summary>
        /// 测试任务详情中受测任务更新消息
        /// </summary>
        public const string DUTDETAILSVIEWMODEL__REFRESHTASKDATA = "DUTDetailsViewModel__RefreshTaskData";
    }

    /// <summary>
    /// Values start at 1, so default(SensorType), which is 0, matches no member.
    /// </summary>
    public enum SensorType {
        RTD = 1,
        TC = 2,
        WZP = 3,
    }
    /// <summary>
    /// 语音提供商
    /// </summary>
    public enum SpeechProvider
    {
        /// <summary>
        /// Provider values start at 1001, and None stays 0 as the default.
        /// </summary>
        None = 0,
        BaiDuAI = 1001,
        KDXFAI = 1002,
        Azure = 1003,
    }

    public enum StartUpProgramType
    {
        HOSTA,
        HOSTB,
    }

    /// <summary>
    /// S is 1, so R becomes 2 and T ends at 8, and 0 names no graduation.
    /// </summary>
    public enum TCGraduation {
        S = 1,
        R,
        B,
        K,
        N,
        E,
        J,
        T,
    }
    public enum TargetHost
    {
        UnKnown,
        IPC,
        PAD,
        PC,
        DirectX,
        RockyMusic,
        BCH90,
        Other,
        ARM,
        EDSIMS,
        Target
    }

    public enum ThemeType
    {
        None,
        Dark,
        Light
    }

    /// <summary>
    /// NaN (0) and None (4) are separate members, with the real units Second to Hour at 1 to 3.
    /// </summary>
    public enum TimeQuantumUnitEnum {
        NaN = 0,
        Second = 1,
        Minute = 2,
        Hour = 3,
        None = 4,
    }

    /// <summary>
    /// 厂家
    /// </summary>
    public enum VendorType {
        /// <summary>
        /// 未知厂家
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// ProductType numbers ConST as 0 and Telveria as 1, so an integer cast between the two
        /// enums lands on the wrong member.
        /// </summary>
        ConST = 1,
        Telveria = 2,
    }
}
