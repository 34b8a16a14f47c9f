/*
 * Defines the data, profile and set point models for indication calibration tasks. The task data
 * checks its profile's control parameters and derives the overall task state from per-progress set
 * point states. When a run passes with a period enabled, it sets the next due date, which
 * IsOverDue, RemainValidTime and ExpiredTime then read. The profile keeps deviation criteria as
 * strings with numeric views that fall back to NaN, and it can round them or convert them to
 * another temperature unit. The set point picks the temperature measure config, rounds or converts
 * its value, and resolves its type lazily from a stored id.
 */
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Log;
using PrinoTo.Framework;

namespace PrinoTo.Models
{
    #region 指示校准

    #region IndicationCalibrationTaskData

    /// <summary>
    /// StateID, DueDate, ProgressInfo and the period settings used below come from
    /// CalibrationTaskDataBase; UpdateTaskState writes StateID and DueDate, and the validity
    /// methods read them.
    /// </summary>
    public class IndicationCalibrationTaskData : CalibrationTaskDataBase
    {
        private IndicationCalibrationType _TaskType; //计算属性

        public IndicationCalibrationType TaskType
        {
            get => _TaskType;
            set => SetPropertyValue(ref _TaskType, value, () => TaskType);
        }

        private string _BeforeCalibrationID; //计算属性

        public string BeforeCalibrationID
        {
            get => _BeforeCalibrationID;
            set => SetPropertyValue(ref _BeforeCalibrationID, value, () => BeforeCalibrationID);
        }

        private string _TaskID;

        /// <summary>
        /// Left out when Newtonsoft.Json serializes this object, and GetAttributes does not include
        /// it either.
        /// </summary>
        [JsonIgnore]
        public string TaskID
        {
            get => _TaskID;
            set => SetPropertyValue(ref _TaskID, value, () => TaskID);
        }

        /// <summary>
        /// Checks profile fields in a fixed order and returns false with the message for the first
        /// failing field; a true result leaves message empty. Zero counts and null or empty strings
        /// fail. The strings are not parsed here, so non-numeric text passes this check.
        /// </summary>
        public override bool CheckControlParam(out string message)
        {
            message = string.Empty;

            if (TaskProfile.DataCollectionTimes == 0)
            {
                message = "采集次数不可为零";
                return false;
            }

            if (TaskProfile.CalibrationGroupNum == 0)
            {
                message = "测量组数不可为零";
                return false;
            }

            if (string.IsNullOrEmpty(TaskProfile.TempControlDeviation))
            {
                message = "控温偏差为空";
                return false;
            }

            if (string.IsNullOrEmpty((TaskProfile as IndicationCalibrationTaskProfile).VerificationPointDeviationCriteria))
            {
                message = "验证点偏差要求为空";
                return false;
            }

            if (string.IsNullOrEmpty((TaskProfile as IndicationCalibrationTaskProfile).CalibrationPointDeviationCriteria))
            {
                message = "校准点偏差要求为空";
                return false;
            }

            if (string.IsNullOrEmpty(TaskProfile.RefStabilityCriteria))
            {
                message = "标准器稳定性要求为空";
                return false;
            }

            if (string.IsNullOrEmpty((TaskProfile as IndicationCalibrationTaskProfile).ProbeStabilityCriteria))
            {
                message = "探头稳定性要求为空";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets StateID in two passes over ProgressInfo. The first pass finds whether any set point
        /// has left ToBeExecuted and whether every progress is finished. The second runs only when
        /// both hold and looks for UnPass. Example: two progresses, one all Pass and one with a set
        /// point Executing, give EXECUTING.
        /// </summary>
        public override void UpdateTaskState()
        {
            var hasSetPointStarted = false;
            var isAllFinish = true;
            // An empty ProgressInfo leaves hasSetPointStarted false and isAllFinish true. No
            // branch below matches, and StateID stays as it was.
            foreach (var progressInfo in ProgressInfo)
            {
                // A progress counts as started once any of its set points is in a state other than
                // ToBeExecuted. An empty SetPointStateList never counts as started.
                if (progressInfo.SetPointStateList.Where(p => p.SetPointState == CalibrationTaskSetPointState.ToBeExecuted).ToList()
                       .Count != progressInfo.SetPointStateList.Count)
                {
                    hasSetPointStarted = true;
                }

                var isProgressFinished = false;
                // For AfterTest tasks, completion depends only on set points whose IDs belong to
                // the profile's CheckPoint set points; other set points may still be pending.
                if (TaskType == IndicationCalibrationType.AfterTest)
                {

                    //检查点必须是核查完成，并且至少做过一次
                    var checkPointList = TaskProfile.SetPoints.Where(p =>
                    {
                        var c = p as IndicationCalibrationTaskSetPoint;
                        return (c.SetPointType == IndicationCalibrationTaskSetPointType.CheckPoint);
                    }).Select(p => p.ID).ToList();

                    // Finished when no checkpoint set point is still ToBeExecuted or Executing, so
                    // a progress whose states include no checkpoint at all counts as finished.
                    isProgressFinished = progressInfo.SetPointStateList.Where(p =>
                    {
                        var checkpoint = checkPointList.Where(q => q == p.SetPointID).FirstOrDefault();
                        var state = (p.SetPointState == CalibrationTaskSetPointState.ToBeExecuted ||
                                     p.SetPointState == CalibrationTaskSetPointState.Executing);

                        return (checkpoint != null && state);
                    }).ToList().Count == 0;
                }
                else
                {
                    // For other task types, every set point must have left both ToBeExecuted and
                    // Executing.
                    isProgressFinished = progressInfo.SetPointStateList.Where(q => (q.SetPointState == CalibrationTaskSetPointState.ToBeExecuted || q.SetPointState == CalibrationTaskSetPointState.Executing)).ToList().Count == 0;
                }

                if (!isProgressFinished)
                {
                    isAllFinish = false;
                }
            }

            //任务未开始（任务里面项点都没有执行）
            if (!hasSetPointStarted && !isAllFinish)
            {
                StateID = CalibrationTaskState.TOBEEXECUTED;
            }
            //执行中（任务里面至少一个项点还没有完成）
            else if (hasSetPointStarted && !isAllFinish)
            {
                StateID = CalibrationTaskState.EXECUTING;
            }
            //执行完毕：经过结果检查可以判定不通过或者通过。
            else if (hasSetPointStarted && isAllFinish)
            {
                // Reached only when something has started and every progress is finished. Nothing
                // started yet everything finished matches no branch and keeps the old StateID; an
                // AfterTest task with no checkpoints and all set points ToBeExecuted is one such
                // case.
                var isPass = true;
                foreach (var progressInfo in ProgressInfo)
                {
                    foreach (var setpState in progressInfo.SetPointStateList)
                    {
                        // A single UnPass set point in any progress makes the whole task
                        // UNQUALIFIED.
                        if (setpState.SetPointState == CalibrationTaskSetPointState.UnPass)
                        {
                            isPass = false;
                        }
                    }
                }

                if (isPass)
                {
                    // Only a pass updates DueDate; the UNQUALIFIED path leaves the previous
                    // DueDate as it was.
                    StateID = CalibrationTaskState.QUALIFIED;
                    //第一种：正常结束。根据 周期设置里 下次计算开始计算该任务的截至日期
                    if (EnabledPeriod is true)
                    {
                        // Counted from completion in local time. A PeriodType not listed leaves
                        // DueDate unchanged. Example: Quarter with UnderTestPeriod 2 gives now plus
                        // 6 months.
                        switch (PeriodType)
                        {
                            case PeriodType.Day:
                                DueDate = DateTime.Now.AddDays(UnderTestPeriod);
                                break;
                            case PeriodType.Week:
                                DueDate = DateTime.Now.AddDays(UnderTestPeriod * 7);
                                break;
                            case PeriodType.Month:
                                DueDate = DateTime.Now.AddMonths(UnderTestPeriod);
                                break;
                            case PeriodType.Quarter:
                                DueDate = DateTime.Now.AddMonths(UnderTestPeriod * 3);
                                break;
                            case PeriodType.Year:
                                DueDate = DateTime.Now.AddYears(UnderTestPeriod);
                                break;
                        }
                    }
                }
                else
                {
                    //第二种：提前结束。该任务失效。不再计算截至日期， 新增相同探头类型的任务，就开始重新计算
                    StateID = CalibrationTaskState.UNQUALIFIED;
                }
            }

        }

        /// <summary>
        /// Builds a JSON summary from GetProbeListSN(ProbeList), StateID, TaskType and
        /// BeforeCalibrationID; TaskID is not part of it.
        /// </summary>
        public override string GetAttributes()
        {
            return JsonSerializerHelper.SerializeToString(new
            {
                ProbeList = GetProbeListSN(this.ProbeList),
                StateId = StateID,
                TaskType = TaskType,
                BeforeCalibrationID = BeforeCalibrationID
            });
        }

        /// <summary>
        /// Overdue only for a QUALIFIED task with an enabled period whose DueDate has passed; every
        /// other state, UNQUALIFIED included, reports false. `is true` accepts only a true value.
        /// </summary>
        public override bool IsOverDue()
        {
            return EnabledPeriod is true && StateID == CalibrationTaskState.QUALIFIED && DueDate < DateTime.Now;
        }

        /// <summary>
        /// Non-zero only for a QUALIFIED task with an enabled period whose DueDate is now or later.
        /// Every other case returns a zero TimeSpan, so zero alone does not tell "expired" apart
        /// from "no period".
        /// </summary>
        public override TimeSpan RemainValidTime()
        {
            if (EnabledPeriod is true && StateID == CalibrationTaskState.QUALIFIED && DueDate >= DateTime.Now) return DueDate - DateTime.Now;
            return new TimeSpan();
        }

        /// <summary>
        /// Counterpart of RemainValidTime: time elapsed since DueDate for an overdue QUALIFIED
        /// task, zero otherwise. At any given instant at most one of the two is non-zero.
        /// </summary>
        public override TimeSpan ExpiredTime()
        {
            if (EnabledPeriod is true && StateID == CalibrationTaskState.QUALIFIED && DueDate < DateTime.Now) return DateTime.Now - DueDate;
            return new TimeSpan();
        }
    }

    #endregion IndicationCalibrationTaskData

    #region IndicationCalibrationTaskProfile

    [CalibrationTaskProfile("IndicationCalibrationTaskProfile")]
    public class IndicationCalibrationTaskProfile : CalibrationTaskProfileBase
    {
        /// <summary>
        /// Sets CalibrationTaskProfileID to the same string given in the CalibrationTaskProfile
        /// attribute above.
        /// </summary>
        public IndicationCalibrationTaskProfile()
        {
            CalibrationTaskProfileID = "IndicationCalibrationTaskProfile";
        }

        //校准点偏差要求
        private string _CalibrationPointDeviationCriteria;

        //检验点偏差要求
        private string _VerificationPointDeviationCriteria;

        //检验点稳定性判断时间
        private PrinoToTimeSpan _VerificationPointDeviationTime;

        #region 扩展属性
        /// <summary>
        /// Numeric view of CalibrationPointDeviationCriteria, excluded from JSON so only the string
        /// form is serialized. Parsing uses the current culture; unparsable, null or empty text
        /// gives NaN. For example "0.5" gives 0.5 and "" gives NaN.
        /// </summary>
        [JsonIgnore]
        public double DCalibrationPointDeviationCriteria
        {
            get
            {
                return double.TryParse(CalibrationPointDeviationCriteria, out var result)
                    ? result
                    : double.NaN;
            }

        }

        /// <summary>
        /// 校准点偏差要求
        /// </summary>
        public string CalibrationPointDeviationCriteria
        {
            get => _CalibrationPointDeviationCriteria;
            set => SetPropertyValue(ref _CalibrationPointDeviationCriteria, value, () => CalibrationPointDeviationCriteria);
        }

        /// <summary>
        /// Same parsing as DCalibrationPointDeviationCriteria, applied to the verification point
        /// criterion.
        /// </summary>
        [JsonIgnore]
        public double DVerificationPointDeviationCriteria
        {
            get
            {
                return double.TryParse(VerificationPointDeviationCriteria, out var result)
                    ? result
                    : double.NaN;
            }

        }

        /// <summary>
        /// 检验点偏差要求
        /// </summary>
        public string VerificationPointDeviationCriteria
        {
            get => _VerificationPointDeviationCriteria;
            set => SetPropertyValue(ref _VerificationPointDeviationCriteria, value, () => VerificationPointDeviationCriteria);
        }

        /// <summary>
        /// 检验点稳定性判断时间
        /// </summary>
        public PrinoToTimeSpan VerificationPointDeviationTime
        {
            get => _VerificationPointDeviationTime;
            set => SetPropertyValue(ref _VerificationPointDeviationTime, value, () => VerificationPointDeviationTime);
        }
        #endregion

        /// <summary>
        /// Rewrites the criteria strings from their numeric views, so MeasureConfig must be set
        /// first. RefStabilityCriteria keeps one more decimal digit than the rest: with
        /// DecimalDigits 2 it is rounded to 3 digits and the others to 2.
        /// VerificationPointDeviationTime is not touched.
        /// </summary>
        public override void RoundDataDecimalDigits()
        {
            RefStabilityCriteria = DecimalDigitsRound.Round(DRefStabilityCriteria, MeasureConfig.DecimalDigits + 1);
            ProbeStabilityCriteria = DecimalDigitsRound.Round(DProbeStabilityCriteria, MeasureConfig.DecimalDigits);
            CalibrationPointDeviationCriteria = DecimalDigitsRound.Round(DCalibrationPointDeviationCriteria, MeasureConfig.DecimalDigits);
            VerificationPointDeviationCriteria = DecimalDigitsRound.Round(DVerificationPointDeviationCriteria, MeasureConfig.DecimalDigits);
        }

        /// <summary>
        /// Converts the four criteria from MeasureConfig's unit to the unit of the first
        /// Temperature config, using ToOtherUnit_Span rather than the ToOtherUnit used for set
        /// point values. Nothing changes when no Temperature config exists or MeasureConfig is
        /// null, and MeasureConfig itself is not updated here.
        /// </summary>
        public override void UnitConvert(IEnumerable<MeasureInfoConfig> configs)
        {
            var targetConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);

            if (targetConfig == null || MeasureConfig == null) return;

            var temp1 = new Temperature(DRefStabilityCriteria, MeasureConfig.Unit);
            RefStabilityCriteria = temp1.ToOtherUnit_Span(targetConfig.Unit).Value.ToString();

            var temp2 = new Temperature(DProbeStabilityCriteria, MeasureConfig.Unit);
            ProbeStabilityCriteria = temp2.ToOtherUnit_Span(targetConfig.Unit).Value.ToString();

            var temp3 = new Temperature(DCalibrationPointDeviationCriteria, MeasureConfig.Unit);
            CalibrationPointDeviationCriteria = temp3.ToOtherUnit_Span(targetConfig.Unit).Value.ToString();

            var temp4 = new Temperature(DVerificationPointDeviationCriteria, MeasureConfig.Unit);
            VerificationPointDeviationCriteria = temp4.ToOtherUnit_Span(targetConfig.Unit).Value.ToString();
        }
    }

    #endregion IndicationCalibrationTaskProfile

    #region IndicationCalibrationTaskSetPoint

    [CalibrationTaskSetPoint("IndicationCalibrationTaskSetPoint")]
    public class IndicationCalibrationTaskSetPoint : CalibrationTaskSetPointBase
    {
        /// <summary>
        /// Sets CalibrationTaskSetPointID to the same string as the CalibrationTaskSetPoint
        /// attribute.
        /// </summary>
        public IndicationCalibrationTaskSetPoint()
        {
            CalibrationTaskSetPointID = "IndicationCalibrationTaskSetPoint";
        }

        #region ORM
        /// <summary>
        /// Stored id behind SetPointType; the SetPointType setter keeps the two in step.
        /// </summary>
        public int SetPointTypeID { get; set; }
        private IndicationCalibrationTaskSetPointType _SetPointType;

        /// <summary>
        /// 项点类型
        /// </summary>
        [JsonIgnore]
        public IndicationCalibrationTaskSetPointType SetPointType
        {
            // While the cached type reports unknown, each read resolves it again from
            // SetPointTypeID, so setting only the id is enough. Once a known type is cached, later
            // changes to SetPointTypeID alone are not reflected here.
            get { if (_SetPointType.IsUnknown()) _SetPointType = IndicationCalibrationTaskSetPointType.Parse(SetPointTypeID); return _SetPointType; }
            set
            {
                SetPointTypeID = value.Id;
                SetPropertyValue(ref _SetPointType, value, () => SetPointType);
            }
        }
        #endregion



        private bool _IsAfterTest;
        /// <summary>
        /// 项目转项点属性
        /// </summary>
        public bool IsAfterTest
        {
            get => _IsAfterTest;
            set => SetPropertyValue(ref _IsAfterTest, value, () => IsAfterTest);
        }

        /// <summary>
        /// Picks the first Temperature config, or null when there is none. RoundDataDecimalDigits
        /// and UnitConvert read MeasureConfig, and UnitConvert does nothing while it is null.
        /// </summary>
        public override void InitializeDataProcessing(IEnumerable<MeasureInfoConfig> configs)
        {
            //基础信息初始化：核准项点温度取精度小点的温度信息（兼顾温度和微矿低温）
            MeasureConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);
        }

        /// <summary>
        /// Requires MeasureConfig and rounds DSetPointValue to its DecimalDigits through
        /// RoundDataHandlerOverAccuracy.
        /// </summary>
        public override void RoundDataDecimalDigits()
        {
            SetPointValue = RoundDataHandlerOverAccuracy(DSetPointValue, MeasureConfig.DecimalDigits);
        }

        /// <summary>
        /// Converts the set point value with ToOtherUnit from MeasureConfig's unit to the first
        /// Temperature config's unit. The value stays unchanged when either config is missing.
        /// </summary>
        public override void UnitConvert(IEnumerable<MeasureInfoConfig> configs)
        {
            var targetConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);

            if (targetConfig == null || MeasureConfig == null) return;

            var temp1 = new Temperature(DSetPointValue, MeasureConfig.Unit);
            SetPointValue = temp1.ToOtherUnit(targetConfig.Unit).Value.ToString();
        }
    }

    #endregion IndicationCalibrationTaskSetPoint

    #endregion 指示校准
}
