/*
 * Bindable record of the on/off power state of each IPC peripheral, with one bool per supply.
 * Every setter passes its backing field by ref and a lambda naming the property to the inherited
 * SetPropertyValue. Nothing here switches hardware or ties one flag to another; the object only
 * holds whatever state is written into it, and a new instance reports every supply as off.
 */
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Models
{
    /// <summary>
    /// PrinoTo.Devices.Common.Power 对象
    /// </summary>
    public class IPCDevicePowerStatus : SimpleViewModel
    {
        /// <summary>
        /// All thirteen backing fields start false, so until a status is written every peripheral
        /// reads as powered off.
        /// </summary>
        private bool _TouchScreenIsPowerOn;
        private bool _ChargeIsPowerOn;
        private bool _EmbConcentratorA5VIsPowerOn;
        private bool _EmbConcentratorB5VIsPowerOn;
        private bool _DTMModuleIsPowerOn;
        private bool _LoudSpeakerIsPowerOn;
        private bool _CameraIsPowerOn;
        private bool _FingerprintIsPowerOn;
        private bool _ZigBeeIsPowerOn;
        private bool _NFCIsPowerOn;
        private bool _EmbConcentratorA24VIsPowerOn;
        private bool _EmbConcentratorB24VIsPowerOn;
        private bool _LEDIsPowerOn;

        /// <summary>
        /// 触摸屏(摄像头辅助光) 电源状态
        /// </summary>
        public bool TouchScreenIsPowerOn
        {
            get { return _TouchScreenIsPowerOn; }
            // The lambda must name this same property. A copied setter line that kept another
            // flag's lambda would pass that flag's name to SetPropertyValue while writing this
            // field.
            set { SetPropertyValue(ref _TouchScreenIsPowerOn, value, () => TouchScreenIsPowerOn); }
        }

        /// <summary>
        /// 4G天线连接 电源状态
        /// </summary>
        public bool ChargeIsPowerOn
        {
            get { return _ChargeIsPowerOn; }
            set { SetPropertyValue(ref _ChargeIsPowerOn, value, () => ChargeIsPowerOn); }
        }

        /// <summary>
        /// 辅助模块A 5V 电源状态
        /// </summary>
        public bool EmbConcentratorA5VIsPowerOn
        {
            // Module A and module B each have their own 5V and 24V flags. The four are separate
            // fields, so a module's 5V and 24V states can differ, and a caller wanting a whole
            // module's state must read both.
            get { return _EmbConcentratorA5VIsPowerOn; }
            set { SetPropertyValue(ref _EmbConcentratorA5VIsPowerOn, value, () => EmbConcentratorA5VIsPowerOn); }
        }

        /// <summary>
        /// 辅助模块B 5V 电源状态
        /// </summary>
        public bool EmbConcentratorB5VIsPowerOn
        {
            get { return _EmbConcentratorB5VIsPowerOn; }
            set { SetPropertyValue(ref _EmbConcentratorB5VIsPowerOn, value, () => EmbConcentratorB5VIsPowerOn); }
        }

        /// <summary>
        /// DTM测量模块 电源状态
        /// </summary>
        public bool DTMModuleIsPowerOn
        {
            get { return _DTMModuleIsPowerOn; }
            set { SetPropertyValue(ref _DTMModuleIsPowerOn, value, () => DTMModuleIsPowerOn); }
        }

        /// <summary>
        /// 蜂鸣器 电源状态
        /// </summary>
        public bool LoudSpeakerIsPowerOn
        {
            get { return _LoudSpeakerIsPowerOn; }
            set { SetPropertyValue(ref _LoudSpeakerIsPowerOn, value, () => LoudSpeakerIsPowerOn); }
        }

        /// <summary>
        /// USB摄像头 电源状态
        /// </summary>
        public bool CameraIsPowerOn
        {
            get { return _CameraIsPowerOn; }
            set { SetPropertyValue(ref _CameraIsPowerOn, value, () => CameraIsPowerOn); }
        }

        /// <summary>
        /// 指纹 电源状态 
        /// </summary>
        public bool FingerprintIsPowerOn
        {
            get { return _FingerprintIsPowerOn; }
            set { SetPropertyValue(ref _FingerprintIsPowerOn, value, () => FingerprintIsPowerOn); }
        }

        /// <summary>
        /// ZigBee  电源状态
        /// </summary>
        public bool ZigBeeIsPowerOn
        {
            get { return _ZigBeeIsPowerOn; }
            set { SetPropertyValue(ref _ZigBeeIsPowerOn, value, () => ZigBeeIsPowerOn); }
        }

        /// <summary>
        /// NFC  电源状态
        /// </summary>
        public bool NFCIsPowerOn
        {
            get { return _NFCIsPowerOn; }
            set { SetPropertyValue(ref _NFCIsPowerOn, value, () => NFCIsPowerOn); }
        }

        /// <summary>
        /// 辅助模块A 24V 电源状态
        /// </summary>
        public bool EmbConcentratorA24VIsPowerOn
        {
            get { return _EmbConcentratorA24VIsPowerOn; }
            // Pairs with EmbConcentratorA5VIsPowerOn; setting one leaves the other unchanged.
            set { SetPropertyValue(ref _EmbConcentratorA24VIsPowerOn, value, () => EmbConcentratorA24VIsPowerOn); }
        }

        /// <summary>
        /// 辅助模块B 24V 电源状态
        /// </summary>
        public bool EmbConcentratorB24VIsPowerOn
        {
            get { return _EmbConcentratorB24VIsPowerOn; }
            set { SetPropertyValue(ref _EmbConcentratorB24VIsPowerOn, value, () => EmbConcentratorB24VIsPowerOn); }
        }

        /// <summary>
        /// LED指示灯  电源状态
        /// </summary>
        public bool LEDIsPowerOn
        {
            get { return _LEDIsPowerOn; }
            set { SetPropertyValue(ref _LEDIsPowerOn, value, () => LEDIsPowerOn); }
        }
    }
}
