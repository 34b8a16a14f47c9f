/*
 * Holds one set of DTM calibration results as bindable state: the channel type and calibration
 * type it belongs to, the point count, the calibration date, and the list of
 * expected-versus-measured points. Each setter passes its backing field by ref to SetPropertyValue
 * from the SimpleViewModel base, together with a lambda that refers to the property.
 */
using PrinoTo.Windows.Mvvm;
using System;
using System.Collections.Generic;
using Selbera.Log;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    public class DTMCalibrationData : SimpleViewModel
    {
        DTMChannelProjectType _ProjectType;
        DTMCalibrationDataType _CalibrationType;
        /// <summary>
        /// This count is stored on its own. Nothing here ties it to the Count of CalibrationPoints,
        /// so the two can disagree unless callers set both.
        /// </summary>
        int _CalibrationPointNum;
        DateTime _CalibrationDate;
        /// <summary>
        /// Starts null until assigned, so readers cannot assume an empty list.
        /// </summary>
        List<DTMCalibrationPointInfo> _CalibrationPoints;

        /// <summary>
        /// 通道类型
        /// </summary>
        public DTMChannelProjectType ProjectType
        {
            get { return _ProjectType; }
            set { SetPropertyValue(ref _ProjectType, value, () => ProjectType); }
        }
        /// <summary>
        /// 校准类型
        /// </summary>
        public DTMCalibrationDataType CalibrationType
        {
            get { return _CalibrationType; }
            set { SetPropertyValue(ref _CalibrationType, value, () => CalibrationType); }
            
        }
        /// <summary>
        /// 校准点个数
        /// </summary>
        public int CalibrationPointNum
        {
            get { return _CalibrationPointNum; }
            set { SetPropertyValue(ref _CalibrationPointNum, value, () => CalibrationPointNum); }
        }
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalibrationDate
        {
            get { return _CalibrationDate; }
            set { SetPropertyValue(ref _CalibrationDate, value, () => CalibrationDate); }
        }
        /// <summary>
        /// 校准点列表
        /// </summary>
        public List<DTMCalibrationPointInfo> CalibrationPoints
        {
            get { return _CalibrationPoints; }
            set { SetPropertyValue(ref _CalibrationPoints, value, () => CalibrationPoints); }
        }
    }
}
