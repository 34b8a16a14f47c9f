/*
 * Grades an indication calibration at three levels. A single group's deviation is its mean probe
 * reading minus its mean reference reading. A set point's deviation is the mean of its groups'
 * deviations for calibration points and the largest-magnitude group deviation otherwise. Both are
 * rounded to the result's DecimalDigits and pass when their magnitude is within the result's
 * calibration-point or check-point criterion. The result passes only if no set point failed, and
 * it builds a linear calibration parameter from the negated deviations of its calibration points.
 * Each Calculate here logs exceptions and returns false instead of throwing.
 */
using PrinoTo.Utils;
using Selbera.Domain;
using Selbera.Log;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.Framework;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    /// <summary>
    /// 指示温度校准(含热电偶、热电阻)器具数据
    /// </summary>
    public class IndicationCalibrationProbeResultVM : IndicationCalibrationProbeResult
    {
        /// <summary>
        /// Adds nothing beyond IndicationCalibrationProbeResult.
        /// </summary>
        public IndicationCalibrationProbeResultVM()
        {
        }
    }

    /// <summary>
    /// 指示温度校准(含热电偶、热电阻)器具数据
    /// </summary>
    public class IndicationCalibrationProbeResult : CalibrationProbeResultBase
    {
        /// <summary>
        /// NaN when the criterion text is missing or not a number. Every comparison against NaN is
        /// false, so in that case calibration points always fail at both the set-point and group
        /// level.
        /// </summary>
        [JsonIgnore]
        public double DCalibrationPointDeviationCriteria
        {
            get
            {
                if (double.TryParse(CalibrationPointDeviationCriteria, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        private string _CalibrationPointDeviationCriteria;
        /// <summary>
        /// 校准点允许示值误差水平(用于估算期间核查)
        /// </summary>
        public string CalibrationPointDeviationCriteria
        {
            get
            {
                return _CalibrationPointDeviationCriteria;
            }
            set
            {
                SetPropertyValue(ref _CalibrationPointDeviationCriteria, value, () => CalibrationPointDeviationCriteria);
            }
        }

        /// <summary>
        /// Same parsing as the calibration criterion. A NaN here makes every check point fail.
        /// </summary>
        [JsonIgnore]
        public double DVerificationPointDeviationCriteria
        {
            get
            {
                if (double.TryParse(VerificationPointDeviationCriteria, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        private string _VerificationPointDeviationCriteria;
        /// <summary>
        /// 检定点允许示值误差水平(用于期间核查)
        /// </summary>
        public string VerificationPointDeviationCriteria
        {
            get
            {
                return _VerificationPointDeviationCriteria;
            }
            set
            {
                SetPropertyValue(ref _VerificationPointDeviationCriteria, value, () => VerificationPointDeviationCriteria);
            }
        }

        /// <summary>
        /// Copied into the linear calibration parameter's data when Calculate builds the curve.
        /// </summary>
        private Unit _Unit;

        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                SetPropertyValue(ref _Unit, value, () => Unit);
            }
        }

        private bool _IsPassed = false;

        /// <summary>
        /// 是否通过校准
        /// </summary>
        public bool IsPassed
        {
            get
            {
                return _IsPassed;
            }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => IsPassed);
            }
        }

        public override bool Calculate()
        {
            try
            {
                if (base.Calculate())
                {
                    // Each set point must be IndicationCalibrationProbeSetPointData with IsPassed
                    // already holding a value. Another type, or a null IsPassed as left by
                    // ClearData, throws here. The catch then returns false without touching
                    // IsPassed or CalibrationParameter.
                    var failedSetPoints = SetPointDatas.Where(p =>
                    {
                        var vm = p as IndicationCalibrationProbeSetPointData;
                        return !vm.IsPassed.Value;
                    }).ToList();
                    // Passes only when no set point failed. With no set points the list is empty
                    // and IsPassed becomes true.
                    IsPassed = (failedSetPoints.Count == 0);

                    LinearParameter linearParameter = new LinearParameter();
                    ObservableCollection<CalibrationPoint> calibrationPoints = new ObservableCollection<CalibrationPoint>();
                    foreach (var item in SetPointDatas)
                    {
                        var setpointData = item as IndicationCalibrationProbeSetPointData;
                        // Only calibration points feed the curve. Check points affect IsPassed but
                        // add no curve point, and entries of other types are skipped.
                        if (setpointData != null && setpointData.SetPointType == IndicationCalibrationTaskSetPointType.CalPoint)
                        {
                            // The correction is the negated deviation: a set point of 100 with
                            // deviation 0.2 becomes the point (100, -0.2).
                            var calibrationPoint = new CalibrationPoint()
                            {
                                StandardPoint = setpointData.DSetPoint,
                                CalibrationValue = -setpointData.DDeviation
                            };
                            calibrationPoints.Add(calibrationPoint);
                        }
                    }
                    linearParameter.Data.Points = calibrationPoints;
                    linearParameter.Data.Unit = Unit;
                    // The parameter is replaced as a whole, so any earlier curve is dropped even
                    // when this one has no points.
                    CalibrationParameter = linearParameter;

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                // Failures are logged at warning level and reported as false instead of being
                // thrown.
                return false;
            }
        }
    }

    /// <summary>
    /// 指示温度校准SetPointData
    /// </summary>
    [CalibrationProbeSetPointData("IndicationCalibrationProbeSetPointData")]
    public class IndicationCalibrationProbeSetPointData : CalibrationProbeSetPointDataBase
    {
        public IndicationCalibrationProbeSetPointData()
        {
            CalibrationProbeSetPointDataID = "IndicationCalibrationProbeSetPointData";
        }

        /// <summary>
        /// 设定点类型ID
        /// </summary>
        public int SetPointTypeID { get; set; }

        private IndicationCalibrationTaskSetPointType _SetPointType;
        /// <summary>
        /// 设定点类型
        /// </summary>
        [JsonIgnore]
        public IndicationCalibrationTaskSetPointType SetPointType
        {
            // Only SetPointTypeID is serialized. While the cached value is unknown, the getter
            // rebuilds it from the ID, so a deserialized object gets its type back on the first
            // read.
            get
            {
                if (_SetPointType.IsUnknown()) _SetPointType = IndicationCalibrationTaskSetPointType.Parse(SetPointTypeID);
                return _SetPointType;
            }
            set
            {
                // The ID is written before the change notification, so anything reacting to the
                // change, and any later serialization, sees the matching ID.
                SetPointTypeID = value.Id;
                SetPropertyValue(ref _SetPointType, value, () => SetPointType);
            }
        }

        /// <summary>
        /// 示值误差数值
        /// </summary>
        [JsonIgnore]
        public double DDeviation
        {
            get
            {
                if (double.TryParse(Deviation, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    if (Deviation == "+OL")
                    {
                        return double.PositiveInfinity;
                    }
                    else if (Deviation == "-OL")
                    {
                        return double.NegativeInfinity;
                    }
                    else
                    {
                        return double.NaN;
                    }
                }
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

        private bool? _IsPassed;
        /// <summary>
        /// 是否合格
        /// </summary>
        public bool? IsPassed
        {
            get
            {
                return _IsPassed;
            }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => IsPassed);
            }
        }

        /// <summary>
        /// Derives the set point's deviation from its groups' deviations and grades it against
        /// whichever criterion of the owning result matches its type.
        /// </summary>
        public override bool Calculate(CalibrationProbeResultBase resultBase)
        {
            try
            {
                var result = resultBase as IndicationCalibrationProbeResult;
                if (base.Calculate(resultBase))
                {
                    // Calibration points report the mean of the group deviations, so groups at 0.1
                    // and 0.3 give 0.2, rounded to the result's DecimalDigits.
                    if (SetPointType == IndicationCalibrationTaskSetPointType.CalPoint)
                    {
                        // An empty SingleGroupData makes Average/First throw. A result that is not
                        // IndicationCalibrationProbeResult throws on DecimalDigits. Both end in
                        // the catch with Deviation empty and IsPassed false.
                        Deviation = DecimalDigitsRound.Round(SingleGroupData.Cast<IndicationCalibrationProbeSetPointSingleGroupData>().Average(t => t.DDeviation), result.DecimalDigits);
                    }
                    else
                    {
                        // The group deviation with the largest magnitude is reported with its sign.
                        // For group deviations -0.3 and 0.1 the reported value is -0.3.
                        Deviation = DecimalDigitsRound.Round(SingleGroupData.Cast<IndicationCalibrationProbeSetPointSingleGroupData>().Select(t => t.DDeviation).OrderByDescending(d => Math.Abs(d)).First(), result.DecimalDigits);
                    }
                    // Grading uses the magnitude. With a calibration criterion of 0.5, deviations
                    // of -0.4 and 0.5 pass and 0.6 fails. A type other than CalPoint or CheckPoint
                    // always fails, as does a NaN deviation.
                    if (SetPointType == IndicationCalibrationTaskSetPointType.CalPoint && Math.Abs(DDeviation) <= result.DCalibrationPointDeviationCriteria)
                    {
                        IsPassed = true;
                    }
                    else if (SetPointType == IndicationCalibrationTaskSetPointType.CheckPoint && Math.Abs(DDeviation) <= result.DVerificationPointDeviationCriteria)
                    {
                        IsPassed = true;
                    }
                    else
                    {
                        IsPassed = false;
                    }
                    return true;
                }
                // When the base calculation declines, the deviation is blanked and the point
                // marked failed, so no stale value remains.
                Deviation = string.Empty;
                IsPassed = false;
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                Deviation = string.Empty;
                IsPassed = false;
                return false;
            }
        }

        /// <summary>
        /// Resets to the undetermined state with IsPassed null, not false. The result's Calculate
        /// throws on that null and returns false until this set point is calculated again.
        /// </summary>
        public override void ClearData()
        {
            Deviation = string.Empty;
            IsPassed = null;
        }
    }

    /// <summary>
    /// 指示温度校准SetPointSingleGroupData
    /// </summary>
    [CalibrationProbeSetPointSingleGroupData("IndicationCalibrationProbeSetPointSingleGroupData")]
    public class IndicationCalibrationProbeSetPointSingleGroupData : CalibrationProbeSetPointSingleGroupDataBase
    {
        public IndicationCalibrationProbeSetPointSingleGroupData()
        {
            CalibrationProbeSetPointSingleGroupDataID = "IndicationCalibrationProbeSetPointSingleGroupData";
        }

        /// <summary>
        /// 设定点类型ID
        /// </summary>
        public int SetPointTypeID { get; set; }

        private IndicationCalibrationTaskSetPointType _SetPointType;

        /// <summary>
        /// 设定点类型
        /// </summary>
        [JsonIgnore]
        public IndicationCalibrationTaskSetPointType SetPointType
        {
            // Rebuilt lazily from SetPointTypeID, the same way as in the set point class.
            get
            {
                if (_SetPointType.IsUnknown()) _SetPointType = IndicationCalibrationTaskSetPointType.Parse(SetPointTypeID);
                return _SetPointType;
            }
            set
            {
                SetPointTypeID = value.Id;
                SetPropertyValue(ref _SetPointType, value, () => SetPointType);
            }
        }

        /// <summary>
        /// 示值误差数值
        /// </summary>
        [JsonIgnore]
        public double DDeviation
        {
            get
            {
                if (double.TryParse(Deviation, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    if (Deviation == "+OL")
                    {
                        return double.PositiveInfinity;
                    }
                    else if (Deviation == "-OL")
                    {
                        return double.NegativeInfinity;
                    }
                    else
                    {
                        return double.NaN;
                    }
                }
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

        private bool? _IsPassed;
        /// <summary>
        /// 是否合格
        /// </summary>
        public bool? IsPassed
        {
            get
            {
                return _IsPassed;
            }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => IsPassed);
            }
        }

        /// <summary>
        /// Computes one group's deviation and grades it with the same criteria and rules as the set
        /// point level.
        /// </summary>
        public override bool Calculate(CalibrationProbeResultBase resultBase)
        {
            try
            {
                if (base.Calculate(resultBase))
                {
                    var result = resultBase as IndicationCalibrationProbeResult;
                    // Example: probe readings 100.2 and 100.4 against a reference mean of 100.0
                    // give 0.3 before rounding. Empty ProbeData or RefData makes Average throw. A
                    // result of another type leaves result null, so DecimalDigits throws. Both
                    // cases end in the catch.
                    Deviation = DecimalDigitsRound.Round(ProbeData.Average(t => t.DValue) - RefData.Average(t => t.DValue), result.DecimalDigits);
                    if (SetPointType == IndicationCalibrationTaskSetPointType.CalPoint && Math.Abs(DDeviation) <= result.DCalibrationPointDeviationCriteria)
                    {
                        IsPassed = true;
                    }
                    else if (SetPointType == IndicationCalibrationTaskSetPointType.CheckPoint && Math.Abs(DDeviation) <= result.DVerificationPointDeviationCriteria)
                    {
                        IsPassed = true;
                    }
                    else
                    {
                        IsPassed = false;
                    }
                    return true;
                }
                // Unlike the set point, Deviation keeps its previous text on this path and in the
                // catch. Only IsPassed is reset.
                IsPassed = false;
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                IsPassed = false;
                return false;
            }
        }

        /// <summary>
        /// Leaves both collections non-null and empty, creating them when missing, so later Average
        /// calls see empty sequences rather than null.
        /// </summary>
        public override void ClearData()
        {
            if (RefData != null)
            {
                RefData.Clear();
            }
            else
            {
                RefData = new ObservableCollection<CollectionDataBase>();
            }
            if (ProbeData != null)
            {
                ProbeData.Clear();
            }
            else
            {
                ProbeData = new ObservableCollection<CollectionDataBase>();
            }
            Deviation = string.Empty;
            IsPassed = null;
        }
    }
}
