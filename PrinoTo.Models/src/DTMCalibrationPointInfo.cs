/*
 * Pairs one expected calibration value with the value actually measured there. Both are bindable
 * doubles stored through SetPropertyValue.
 */
using Selbera.Log;
using PrinoTo.Windows.Mvvm;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    public class DTMCalibrationPointInfo : SimpleViewModel
    {
        double _CalibrationPoint;
        /// <summary>
        /// 期望点
        /// </summary>
        public double CalibrationPoint
        {
            get { return _CalibrationPoint; }
            set { SetPropertyValue(ref _CalibrationPoint, value, () => this.CalibrationPoint); }
        }

        /// <summary>
        /// Both fields start at 0, so a measured 0 and a value that was never set look the same.
        /// </summary>
        double _ActualPoint;
        /// <summary>
        /// 实测点。
        /// </summary>
        public double ActualPoint
        {
            get { return _ActualPoint; }
            set { SetPropertyValue(ref _ActualPoint, value, () => ActualPoint); }
        }
    }
}
