/*
 * View-model state for one electrical calibration result: instrument serial, calibration and due
 * dates, display and mode flags, a type and the point data, each changed through SetPropertyValue.
 * It holds values only and has no logic of its own.
 */
using PrinoTo.Configuration;
using PrinoTo.Windows.Mvvm;
using System;

namespace PrinoTo.Models
{
    public class ElectricalCalibrationResult : SimpleViewModel
    {
        private string _SN;
        /// <summary>
        /// 校准仪器序列号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, () => SN); }
        } 
        /// <summary>
        /// Nullable, so a result can exist before its calibration date is known; null means no date
        /// has been set.
        /// </summary>
        private DateTime? _CalibrationDate;
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime? CalibrationDate
        {
            get { return _CalibrationDate; }
            set { SetPropertyValue(ref _CalibrationDate, value, () => CalibrationDate); }
        }
        private DateTime? _CalibrationDueDate;
        /// <summary>
        /// 校准过期日期
        /// </summary>
        public DateTime? CalibrationDueDate
        {
            get { return _CalibrationDueDate; }
            set { SetPropertyValue(ref _CalibrationDueDate, value, () => CalibrationDueDate); }
        }
        private bool _IsShowCalibrationData;
        /// <summary>
        /// 是否显示校验数据
        /// </summary>
        public bool IsShowCalibrationData
        {
            get { return _IsShowCalibrationData; }
            set { SetPropertyValue(ref _IsShowCalibrationData, value, () => IsShowCalibrationData); }
        }
        /// <summary>
        /// Starts true, unlike IsShowCalibrationData and IsUserCalibration, which start false.
        /// </summary>
        private bool _IsCalibration = true;
        /// <summary>
        /// true 校准  false：电压调理模块校准
        /// </summary>
        public bool IsCalibration
        {
            get { return _IsCalibration; }
            set { SetPropertyValue(ref _IsCalibration, value, () => IsCalibration); }
        }
        private bool _IsUserCalibration;
        /// <summary>
        /// 是否为用户校准
        /// </summary>
        public bool IsUserCalibration
        {
            get { return _IsUserCalibration; }
            set { SetPropertyValue(ref _IsUserCalibration, value, () => IsUserCalibration); }
        }
        /// <summary>
        /// Nothing in this class assigns it, so it holds the type's default value until set.
        /// </summary>
        private ElectricalCailbrationType _Type;
        /// <summary>
        /// 校准类型
        /// </summary>
        public ElectricalCailbrationType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, () => Type); }
        }
        /// <summary>
        /// Starts null: nothing here creates the KVCalibrationData, unlike BTypeTCParameter, whose
        /// constructor does, so callers must assign it before reading its points.
        /// </summary>
        private KVCalibrationData _CalibrationDatas;
        /// <summary>
        /// 校准数据 正反输入
        /// </summary>
        public KVCalibrationData CalibrationDatas
        {
            get { return _CalibrationDatas; }
            set { SetPropertyValue(ref _CalibrationDatas, value, () => CalibrationDatas); }
        }
    }
}
