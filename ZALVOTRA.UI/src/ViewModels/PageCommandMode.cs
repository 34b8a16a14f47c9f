/*
 * Command codes for the settings pages, plus a selector for pressure or temperature unit setting.
 * The codes are grouped by their tens digit: 11 to 15 for modules, 21 to 25 for communication, 31
 * to 36 for management, 41 to 47 for system settings and 51 to 54 for the remaining pages. Default
 * is 0.
 */
namespace ZALVOTRA.ViewModels
{
    public enum SettingPageCommand
    {
        //================系统校准===============
        OpenModule1 = 11,
        OpenModule2 = 12,
        OpenModule3 = 13,
        OpenModule4 = 14,
        OpenModule5 = 15,
        
        //================通讯设置=================
        OpenNetwork = 21,
        /// <summary>
        /// OpenNetwork1 and OpenNetwork2 extend OpenNetwork's code 21 with a third digit, giving
        /// 211 and 212, outside the two-digit pattern.
        /// </summary>
        OpenNetwork1 = 211,
        OpenNetwork2 = 212,
        OpenWiFi = 22,
        OpenRS232 = 23,
        OpenBluetooth = 24,
        OpenCommunicationProtocol = 25,

        //================系统管理=================
        OpenFirmwareUpdate = 31, 
        OpenMaintenance = 32,
        OpenSystemCalibration = 33,
        OpenRestoreFactory = 34,
        OpenBatteryManagement = 35,
        OpenAdvancedConfiguration = 36,
        
        //================系统设置=================
        OpenSystemTime = 41,
        OpenVoice = 42,
        OpenLanguage = 43,
        OpenUnitSetting = 44,
        OpenTemperatureUnitSetting = 45,
        OpenRateUnitSetting = 46,
        OpenCustomPressureUnit = 47,

        OpenBackupRestore = 51,
        OpenAffiliation = 52,
        OpenAbout = 53,
        OpenConfigurationManagement = 54,

        Default = 0
    }

    public enum UnitSettingType
    {
        Pressure = 1,
        Temperature = 2
    }
}
