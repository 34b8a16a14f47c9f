/*
 * Holds a device's measurement configuration as bindable state: config version, scan speed level,
 * fault substitute string, value type and a collection of per-item settings. Each setter hands its
 * backing field and a lambda naming the property to the inherited SetPropertyValue.
 * DeviceTaskMeasureConfig adds the id of the task it belongs to and a list of record-channel
 * settings.
 */
using PrinoTo.Configuration;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PrinoTo.Models
{
    /// <summary>
    /// 采集模块设备的测量配置
    /// </summary>
    public class DeviceMeasureConfig : Entity
    {
        private int _ConfigVersion;
        /// <summary>
        /// 获取、设置当前扫描速率
        /// </summary>
        private ScanSpeedLevel _ScanRate;
        /// <summary>
        /// 故障替代值
        /// </summary>
        private string _FaultSubstituation;
        /// <summary>
        /// 获取当前的测量类型
        /// </summary>
        private MeasureValueType _ValueType;
        private ObservableCollection<MeasureConfigItem> _ConfigItems;

        /// <summary>
        ///  构造函数
        /// </summary>
        public DeviceMeasureConfig()
        {
            // ConfigItems starts as an empty collection rather than null, so callers can add items
            // straight away. Assigning a new collection through the setter replaces the object,
            // and anyone holding the old one keeps editing that old instance.
            this.ConfigItems = new ObservableCollection<MeasureConfigItem>();
        }

        public int ConfigVersion
        {
            get => _ConfigVersion;
            set => SetPropertyValue(ref _ConfigVersion, value, () => ConfigVersion);
        }

        public ScanSpeedLevel ScanRate
        {
            get => _ScanRate;
            set => SetPropertyValue(ref _ScanRate, value, () => ScanRate);
        }

        /// <summary>
        /// 故障替代值
        /// </summary>
        public string FaultSubstituation
        {
            get => _FaultSubstituation;
            set => SetPropertyValue(ref _FaultSubstituation, value, () => FaultSubstituation);
        }

        /// <summary>
        /// 获取当前的测量类型
        /// </summary>
        public MeasureValueType ValueType
        {
            get => _ValueType;
            set => SetPropertyValue(ref _ValueType, value, () => ValueType);
        }

        /// <summary>
        /// 设备支持的通道列表
        /// </summary>
        public ObservableCollection<MeasureConfigItem> ConfigItems
        {
            get => _ConfigItems;
            set => SetPropertyValue(ref _ConfigItems, value, () => ConfigItems);
        }
        public override string GetAttributes()
        {
            throw new System.NotImplementedException();
        }
    }


    /// <summary>
    /// Unlike ConfigItems, RecordChannels gets no initial value and stays null until assigned.
    /// TaskID is likewise null by default.
    /// </summary>
    public class DeviceTaskMeasureConfig : DeviceMeasureConfig
    {
        private string _TaskID;
        private List<UpLoadRecordChannelConfig> _RecordChannels;

        /// <summary>
        /// 关联的标定任务Guid
        /// </summary>
        public string TaskID
        {
            get => _TaskID;
            set => SetPropertyValue(ref _TaskID, value, () => TaskID);
        }

        public List<UpLoadRecordChannelConfig> RecordChannels
        {
            get => _RecordChannels;
            set => SetPropertyValue(ref _RecordChannels, value, () => RecordChannels);
        }
    }

}
