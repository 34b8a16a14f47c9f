/*
 * Holds one probe's calibration result: the probe and device identifiers, the channel, the
 * rounding digits, the allowed difference between groups, the calibration parameter, and the
 * per-set-point data. Calculate passes this object to every set point's Calculate, so the set
 * points can read the tolerance, digits and parameter from it. The result is true only when every
 * set point succeeds. GetAttributes turns the whole result, including its set-point data, into a
 * JSON string.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.Utils;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    public class CalibrationProbeResultBase : Entity
    {
        private string _ProbeSN;
        private string _CalDeviceSN;
        private int _CalChannelIndex;
        private int _DecimalDigits;
        private string _ToleranceOfDiffBetweenGroups;
        private ObservableCollection<CalibrationProbeSetPointDataBase> _SetPointDatas;
        private CalibrationParameter _CalibrationParameter;

        public string ProbeSN
        {
            get { return _ProbeSN; }
            set { SetPropertyValue(ref _ProbeSN, value, () => ProbeSN); }
        }

        public string CalDeviceSN
        {
            get { return _CalDeviceSN; }
            set { SetPropertyValue(ref _CalDeviceSN, value, () => CalDeviceSN); }
        }

        public int CalChannelIndex
        {
            get { return _CalChannelIndex; }
            set { SetPropertyValue(ref _CalChannelIndex, value, () => CalChannelIndex); }
        }

        /// <summary>
        /// 保留数据小数点后几位
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }

        /// <summary>
        /// Numeric view of ToleranceOfDiffBetweenGroups: "0.05" gives 0.05, while null or text that
        /// does not parse gives NaN. It is not serialized, so only the string form is stored.
        /// </summary>
        [JsonIgnore]
        public double DToleranceOfDiffBetweenGroups
        {
            get
            {
                double valueOut;
                return double.TryParse(ToleranceOfDiffBetweenGroups, out valueOut) ? valueOut : double.NaN;
            }
        }

        /// <summary>
        /// 同一设置温度点下的组别间温度及感阻差判定的允许值
        /// </summary>
        public string ToleranceOfDiffBetweenGroups
        {
            get { return _ToleranceOfDiffBetweenGroups; }
            set { SetPropertyValue(ref _ToleranceOfDiffBetweenGroups, value, () => ToleranceOfDiffBetweenGroups); }
        }

        /// <summary>
        /// 温度点计算结果集合
        /// </summary>
        public ObservableCollection<CalibrationProbeSetPointDataBase> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas); }
        }

        public CalibrationParameter CalibrationParameter
        {
            get { return _CalibrationParameter; }
            set { SetPropertyValue(ref _CalibrationParameter, value, () => this.CalibrationParameter); }
        }

        /// <summary>
        /// Returns false for a null or empty collection. Otherwise it returns the combined outcome
        /// of every set point.
        /// </summary>
        public virtual bool Calculate()
        {
            //设置点数据集合(跨温区)为null或为空时返回false
            if (null == SetPointDatas || SetPointDatas.Count == 0)
                return false;

            // ToList makes every set point calculate before the results are checked. If All ran
            // straight over the Select, it would stop at the first false and skip the later set
            // points.
            var resultList = SetPointDatas.Select(t => t.Calculate(this)).ToList();

            return resultList.All(t => t);
        }

        /// <summary>
        /// Serializes this whole object, nested set-point and group data included, through the
        /// shared JSON helper.
        /// </summary>
        public override string GetAttributes()
        {
            return JsonSerializerHelper.SerializeToString(this);
        }
    }
}
