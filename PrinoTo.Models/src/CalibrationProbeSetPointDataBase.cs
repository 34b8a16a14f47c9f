/*
 * Abstract base for the data of one set point inside a probe result: the set point as text, an
 * identifier used to classify it, and the data of each group. Calculate hands the owning result to
 * every group's Calculate and succeeds only if all of them do. Concrete subclasses are picked
 * during JSON reading by the converter, which is told to use the CalibrationProbeSetPointDataID
 * property as its type key.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    [JsonConverter(typeof(CalibrationProbeSetPointDataBaseJsonConverter))]
    public abstract class CalibrationProbeSetPointDataBase : SimpleViewModel
    {
        private string _SetPoint;
        private string _SetPointID;
        private ObservableCollection<CalibrationProbeSetPointSingleGroupDataBase> _SingleGroupData;

        /// <summary>
        /// The string the JSON converter uses to choose the concrete subclass. It must match a Type
        /// given in a CalibrationProbeSetPointDataAttribute.
        /// </summary>
        public string CalibrationProbeSetPointDataID { get; set; }

        /// <summary>
        /// 设置温度点的数值表示
        /// </summary>
        [JsonIgnore]
        public double DSetPoint
        {
            // "90" gives 90.0, while null or text that does not parse gives NaN. It is not
            // serialized.
            get
            {
                double valueOut;
                return double.TryParse(SetPoint, out valueOut) ? valueOut : double.NaN;
            }
        }

        /// <summary>
        /// 设置温度点
        /// </summary>
        public string SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        /// <summary>
        /// 设置温度点标识，利用此字段可以区分温区温度点，主要用于其他算法进行分类计算；比如温区设置温度点90℃：其对应的被检和标准槽井可能是51或者52槽井，
        /// 此时SetPointID=“Temp_Region”，而不是90
        /// </summary>
        public string SetPointID
        {
            get { return _SetPointID; }
            set { SetPropertyValue(ref _SetPointID, value, () => SetPointID); }
        }

        /// <summary>
        /// 保存每个温区温度点的数据(按温区顺序填充)
        /// </summary>
        public ObservableCollection<CalibrationProbeSetPointSingleGroupDataBase> SingleGroupData
        {
            get { return _SingleGroupData; }
            set { SetPropertyValue(ref _SingleGroupData, value, () => SingleGroupData); }
        }

        public abstract void ClearData();

        /// <summary>
        /// There is no empty check here: an empty SingleGroupData returns true, because All over no
        /// items is true. ToList makes every group calculate, even after one has failed.
        /// </summary>
        public virtual bool Calculate(CalibrationProbeResultBase resultBase)
        {
            var resultList = SingleGroupData.Select(t => t.Calculate(resultBase)).ToList();
            return resultList.All(t => t);
        }
    }
}
