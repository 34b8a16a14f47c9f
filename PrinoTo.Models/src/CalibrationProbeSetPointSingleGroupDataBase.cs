/*
 * Abstract base for one group's readings at one set point. It holds the numeric set point, the
 * group index, the reference and temperature-field IDs, and two collections of collected data:
 * reference readings and probe readings. The base Calculate only checks that both collections have
 * data, and subclasses add the real computation. JSON reading picks the subclass through the
 * converter, keyed by CalibrationProbeSetPointSingleGroupDataID.
 */
using System.Collections.ObjectModel;
using PrinoTo.Configuration;
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    [JsonConverter(typeof(CalibrationProbeSetPointSingleGroupDataBaseJsonConverter))]
    public abstract class CalibrationProbeSetPointSingleGroupDataBase : SimpleViewModel
    {
        /// <summary>
        /// A double here, whereas the parent set-point data keeps its set point as a string.
        /// </summary>
        private double _SetPoint;
        private int _GroupIndex;
        private string _ReferenceID;
        private string _TempFieldID;
        private ObservableCollection<CollectionDataBase> _RefData;
        private ObservableCollection<CollectionDataBase> _ProbeData;

        public string CalibrationProbeSetPointSingleGroupDataID { get; set; }

        /// <summary>
        /// 设置温度点
        /// </summary>
        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        /// <summary>
        /// 标称温度点下的组索引
        /// </summary>
        public int GroupIndex
        {
            get { return _GroupIndex; }
            set { SetPropertyValue(ref _GroupIndex, value, () => GroupIndex); }
        }

        /// <summary>
        /// 对应界面显示组数量(=GroupIndex+1)
        /// </summary>
        [JsonIgnore]
        public int GroupNum
        {
            // Derived and not serialized: GroupIndex 0 shows as group 1, and index 2 shows as
            // group 3.
            get { return GroupIndex + 1; }
        }

        /// <summary>
        /// 温度参考ID
        /// </summary>
        public string ReferenceID
        {
            get { return _ReferenceID; }
            set { SetPropertyValue(ref _ReferenceID, value, () => ReferenceID); }
        }

        /// <summary>
        /// 温度场ID
        /// </summary>
        public string TempFieldID
        {
            get { return _TempFieldID; }
            set { SetPropertyValue(ref _TempFieldID, value, () => TempFieldID); }
        }

        /// <summary>
        /// 标准值采集数据集合
        /// </summary>
        public ObservableCollection<CollectionDataBase> RefData
        {
            get { return _RefData; }
            set { SetPropertyValue(ref _RefData, value, () => RefData); }
        }

        /// <summary>
        /// 探头值采集数据集合
        /// </summary>
        public ObservableCollection<CollectionDataBase> ProbeData
        {
            get { return _ProbeData; }
            set { SetPropertyValue(ref _ProbeData, value, () => ProbeData); }
        }

        public abstract void ClearData();

        /// <summary>
        /// Returns false when either RefData or ProbeData is null or empty, and true otherwise. It
        /// does no computing itself, and the resultBase argument is not used at this level.
        /// </summary>
        public virtual bool Calculate(CalibrationProbeResultBase resultBase)
        {
            if (RefData == null || RefData.Count == 0 || ProbeData == null || ProbeData.Count == 0)
                return false;
            return true;
        }
    }
}
