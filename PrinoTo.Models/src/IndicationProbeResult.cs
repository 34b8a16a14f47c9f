/*
 * Plain data holders for indication calibration results. A probe serial number comes with a list
 * of per-set-point results, and each of those pairs a set point with its deviation, both kept as
 * unparsed strings. Every setter goes through SetPropertyValue for change notification.
 */
using System.Collections.Generic;

namespace PrinoTo.Models
{
    /// <summary>
    /// 指示温度校准(含热电偶、热电阻)器具数据
    /// </summary>
    public class IndicationProbeResult : PrinoTo.Windows.Mvvm.SimpleViewModel
    {

        private string _ProbeSN;
        /// <summary>
        /// 标准器具编号
        /// </summary>
        public string ProbeSN
        {
            get
            {
                return _ProbeSN;
            }
            set
            {
                SetPropertyValue(ref _ProbeSN, value, () => ProbeSN);
            }
        }

        /// <summary>
        /// A List&lt;T&gt; raises no change events, so adding or removing entries notifies nothing;
        /// only assigning a new list does.
        /// </summary>
        private List<IndicationSetPointResult> _SetPointResult;
        /// <summary>
        /// 设定点数据
        /// </summary>
        public List<IndicationSetPointResult> SetPointResult
        {
            get
            {
                return _SetPointResult;
            }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, () => SetPointResult);
            }
        }
    }

    /// <summary>
    /// One row of a result: the set point text and its deviation text, with no parsing or
    /// validation.
    /// </summary>
    public class IndicationSetPointResult : PrinoTo.Windows.Mvvm.SimpleViewModel
    {

        private string _SetPoint;
        /// <summary>
        /// 设定点
        /// </summary>
        public string SetPoint
        {
            get
            {
                return _SetPoint;
            }
            set
            {
                SetPropertyValue(ref _SetPoint, value, () => SetPoint);
            }
        }

        private string _Deviation;

        /// <summary>
        /// 示值误差
        /// </summary>
        public string Deviation
        {
            get
            {
                return _Deviation;
            }
            set
            {
                SetPropertyValue(ref _Deviation, value, () => Deviation);
            }
        }
    }
}
