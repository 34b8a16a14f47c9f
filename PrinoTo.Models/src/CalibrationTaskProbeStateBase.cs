/*
 * Abstract view-model for the live state of one probe channel during a calibration task. It holds
 * the channel numbering, the recorder that owns the channel, the probe identity, the latest
 * collected data, the collector that reads it, and the online and stability flags. Every setter
 * goes through SetPropertyValue, so a bound view is notified of each change. The class has no
 * logic of its own that ties these values together. Resetting them is left to each subclass's
 * ClearData.
 */
using PrinoTo.MetrologyBase;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Models
{
    public abstract class CalibrationTaskProbeStateBase : SimpleViewModel
    {
        /// <summary>
        /// The displayed channel number is kept as a string, apart from the integer ChannelIndex
        /// used when switching channels.
        /// </summary>
        private string _ChannelNum;
        private int _ChannelIndex;
        private string _BelongRecorderSN;
        private string _BelongRecorderTag;
        private string _ProbeSN;
        private string _ProbeTag;
        private CollectionDataBase _CollectionDataInfo;
        /// <summary>
        /// Only held here; this class never starts, stops or reads from the collector.
        /// </summary>
        private DataCollector _ProbeDataCollector;
        /// <summary>
        /// Text form of stability. It is stored separately from the IsStable flag, and setting one
        /// does not update the other.
        /// </summary>
        private string _ProbeDataStability;
        private bool _IsContextConnector;
        /// <summary>
        /// A separate value from ChannelIndex, and nothing in this class keeps the two in step.
        /// </summary>
        private int _CurrentChannelIndex;
        /// <summary>
        /// Set only from outside; nothing in this class changes it based on the collector or the
        /// collected data.
        /// </summary>
        private bool _IsOnline;
        private bool _IsStable;

        /// <summary>
        /// 通道编号
        /// </summary>
        public string ChannelNum
        {
            get { return _ChannelNum; }
            set { SetPropertyValue(ref _ChannelNum, value, () => ChannelNum); }
        }

        /// <summary>
        /// 切换通道时的索引号
        /// </summary>
        public int ChannelIndex
        {
            get { return _ChannelIndex; }
            set { SetPropertyValue(ref _ChannelIndex, value, () => ChannelIndex); }
        }

        /// <summary>
        /// 通道所属标准记录仪SN
        /// </summary>
        public string BelongRecorderSN
        {
            get { return _BelongRecorderSN; }
            set { SetPropertyValue(ref _BelongRecorderSN, value, () => BelongRecorderSN); }
        }

        /// <summary>
        /// 记录仪的标签Description
        /// </summary>
        public string BelongRecorderTag
        {
            get { return _BelongRecorderTag; }
            set { SetPropertyValue(ref _BelongRecorderTag, value, () => BelongRecorderTag); }
        }

        /// <summary>
        /// 采集核心值，用于校验计算或者显示
        /// </summary>
        public string ProbeSN
        {
            get { return _ProbeSN; }
            set { SetPropertyValue(ref _ProbeSN, value, () => ProbeSN); }
        }

        /// <summary>
        /// 采集核心值的标签是，用于计算时判断是否已有数据
        /// </summary>
        public string ProbeTag
        {
            get { return _ProbeTag; }
            set { SetPropertyValue(ref _ProbeTag, value, () => ProbeTag); }
        }

        /// <summary>
        /// 采集核心的信息包括SN，显示值或者报文，当前测量档
        /// </summary>
        public CollectionDataBase CollectionDataInfo
        {
            get { return _CollectionDataInfo; }
            set { SetPropertyValue(ref _CollectionDataInfo, value, () => CollectionDataInfo); }
        }

        /// <summary>
        /// 实时读取核心，通过心跳间隔循环读取
        /// </summary>
        public DataCollector ProbeDataCollector
        {
            get { return _ProbeDataCollector; }
            set { SetPropertyValue(ref _ProbeDataCollector, value, () => ProbeDataCollector); }
        }

        /// <summary>
        /// 采集数据的稳定性
        /// </summary>
        public string ProbeDataStability
        {
            get { return _ProbeDataStability; }
            set { SetPropertyValue(ref _ProbeDataStability, value, () => ProbeDataStability); }
        }

        /// <summary>
        /// 当前接触探头？
        /// </summary>
        public bool IsContextConnector
        {
            get { return _IsContextConnector; }
            set { SetPropertyValue(ref _IsContextConnector, value, () => IsContextConnector); }
        }

        /// <summary>
        /// 当前通道对应ChannelIndex
        /// </summary>
        public int CurrentChannelIndex
        {
            get { return _CurrentChannelIndex; }
            set { SetPropertyValue(ref _CurrentChannelIndex, value, () => CurrentChannelIndex); }
        }

        /// <summary>
        /// 探头采集状态
        /// </summary>
        public bool IsOnline
        {
            get { return _IsOnline; }
            set { SetPropertyValue(ref _IsOnline, value, () => IsOnline); }
        }

        /// <summary>
        /// 采集数据稳定性
        /// </summary>
        public bool IsStable
        {
            get { return _IsStable; }
            set { SetPropertyValue(ref _IsStable, value, () => IsStable); }
        }

        /// <summary>
        /// Each subclass decides which of these values it resets. The base class resets nothing.
        /// </summary>
        public abstract void ClearData();
    }
}
