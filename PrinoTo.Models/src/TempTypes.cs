/*
 * Defines fixed value-object catalogues for calibration set-point kinds and for negative and
 * positive temperature ranges, the calibration task's state and due-date logic, and the tables of
 * recommended set points per range. Each catalogue struct exposes a few static instances, compares
 * by Id alone, and rebuilds its list on every GetTypeList call, which Parse then searches.
 * UserCalibrationTaskData derives the task state from per-set-point progress and, once done,
 * computes the due date that IsOverDue, RemainValidTime and ExpiredTime read. SetPointRecommend
 * builds its sublists from one master list and maps range objects to them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase;
using PrinoTo.Utils;
using Selbera.Domain;
using Selbera.Log;
using System;

namespace PrinoTo.Models
{
    #region 检定项类型
    /// <summary>
    /// 定标点类型
    /// </summary>
    public struct IndicationCalibrationTaskSetPointType
    {
        /// <summary>
        /// Raw Id values: Parse matches against them and GetHashCode returns them.
        /// </summary>
        public const int UNKNOWN = 0;
        public const int CALPOINT = 100;
        public const int CHECKPOINT = 200;
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 多语言资源
        /// </summary>
        public string ResxName { get; set; }
        /// <summary>
        /// The static instances are structs, so each property getter returns a copy. Setting Id or
        /// TypeName on the returned value never changes the shared instance.
        /// </summary>
        private static IndicationCalibrationTaskSetPointType _Unknown = new IndicationCalibrationTaskSetPointType(UNKNOWN, "Unknown", "Unknown");
        public static IndicationCalibrationTaskSetPointType Unknown { get { return _Unknown; } }

        private static IndicationCalibrationTaskSetPointType _CalPoint = new IndicationCalibrationTaskSetPointType(CALPOINT, "Calibration", "CalPoint");
        public static IndicationCalibrationTaskSetPointType CalPoint { get { return _CalPoint; } }

        private static IndicationCalibrationTaskSetPointType _CheckPoint = new IndicationCalibrationTaskSetPointType(CHECKPOINT, "Check", "CheckPoint");
        public static IndicationCalibrationTaskSetPointType CheckPoint { get { return _CheckPoint; } }

        /// <summary>
        /// The constructor is private, so outside code gets instances only through the static
        /// properties, Parse or default().
        /// </summary>
        private IndicationCalibrationTaskSetPointType(int id, string name, string resxName)
        {
            Id = id;
            TypeName = name;
            ResxName = resxName;
        }
        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Unknown is left out,
        /// so a picker fed from this list offers only CalPoint and CheckPoint.
        /// </summary>
        public static List<IndicationCalibrationTaskSetPointType> GetTypeList()
        {
            return new List<IndicationCalibrationTaskSetPointType>
            {
                _CalPoint,_CheckPoint
            };
        }

        public override string ToString()
        {
            return TypeName;
        }
        /// <summary>
        /// Equality looks only at Id. Two values with the same Id but different TypeName or
        /// ResxName compare equal.
        /// </summary>
        public static bool operator ==(IndicationCalibrationTaskSetPointType p1, IndicationCalibrationTaskSetPointType p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(IndicationCalibrationTaskSetPointType p1, IndicationCalibrationTaskSetPointType p2)
        {
            return !(p1.Id == p2.Id);
        }
        /// <summary>
        /// Unboxing to this struct throws for null or for any other type. The catch turns both
        /// cases into false rather than letting the exception out.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                IndicationCalibrationTaskSetPointType indicationCalibrationTaskType = (IndicationCalibrationTaskSetPointType)obj;
                return Id == indicationCalibrationTaskType.Id;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Also true for default(IndicationCalibrationTaskSetPointType), because its Id is 0, the
        /// same as UNKNOWN.
        /// </summary>
        public bool IsUnknown()
        {
            return Id == Unknown.Id;
        }
        /// <summary>
        /// Hashing by Id agrees with Equals, so equal values always land in the same dictionary
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// Searches only CalPoint and CheckPoint. Parse(100) returns CalPoint. Parse(0) or Parse(7)
        /// return default, with Id 0 and a null TypeName; IsUnknown() is true for that value and
        /// ToString() returns null.
        /// </summary>
        public static IndicationCalibrationTaskSetPointType Parse(int id)
        {
            List<IndicationCalibrationTaskSetPointType> list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);

        }
        /// <summary>
        /// 多语言组合
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string CombineMultiLanguage(List<string> values)
        {
            // Joins the pieces in order. A null or empty list gives an empty string.
            if(values != null && values.Count > 0)
            {
                string multiValue = string.Empty;
                string connectMark = " ";
                string culture = UserConfig.Instance.CurrentCulture;
                // Chinese cultures join with no separator and all others with one space.
                // ["Cal","Point"] gives "CalPoint" under zh-Hans and "Cal Point" under en-US.
                if (culture == "zh-Hans" || culture == "zh-Hant")
                {
                    connectMark = string.Empty;
                }

                // The separator goes only before the second and later items, so there is never a
                // leading or trailing space. A null element adds nothing but its separator.
                for (int i = 0; i < values.Count; i++)
                {
                    if (i == 0)
                    {
                        multiValue = multiValue + values[i];
                    }
                    else
                    {
                        multiValue = multiValue + connectMark + values[i];
                    }
                }
                return multiValue;
            }
            return string.Empty;
        }
    }
    #endregion

    #region 建议设定点类型
    /// <summary>
    /// Catalogue of the ranges below zero. Each entry carries an upper and lower bound and a
    /// SetPointLimit, and it doubles as a dictionary key in
    /// SetPointRecommend.TempRangeSetPointRecommend.
    /// </summary>
    public struct NegativeTempRangeParam : ISetPointRecommend
    {
        public const int NONE = 0;
        public const int IDA4B4 = 4;
        public const int IDA5B5 = 5;

        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        public string ResxName { get; set; }

        public double UpperRange { get; set; }

        public double LowerRange { get; set; }

        public int SetPointLimit { get; set; }

        /// <summary>
        /// None has Id 0, so default(NegativeTempRangeParam) compares equal to it.
        /// </summary>
        private static NegativeTempRangeParam _None = new NegativeTempRangeParam(NONE, "None", 0, 0, 0);
        public static NegativeTempRangeParam None { get { return _None; } }

        private static NegativeTempRangeParam _A4B4 = new NegativeTempRangeParam(IDA4B4, "A4B4", 0, -189.3442, 3);
        public static NegativeTempRangeParam A4B4 { get { return _A4B4; } }

        private static NegativeTempRangeParam _A5B5 = new NegativeTempRangeParam(IDA5B5, "A5B5", 29.7646, -38.8344, 3);
        public static NegativeTempRangeParam A5B5 { get { return _A5B5; } }

        private NegativeTempRangeParam(int id, string resxName, double upperRange, double lowerRange, int setPointLimit)
        {
            Id = id;
            ResxName = resxName;
            UpperRange = upperRange;
            LowerRange = lowerRange;
            SetPointLimit = setPointLimit;
        }

        /// <summary>
        /// Unlike the positive catalogue, this list includes None. Parse(0) therefore returns the
        /// real None instance, with its "None" name.
        /// </summary>
        public static List<NegativeTempRangeParam> GetTypeList()
        {
            return new List<NegativeTempRangeParam>
            {
                _None,_A4B4,_A5B5
            };
        }

        public override string ToString()
        {
            // For A4B4 this gives "A4B4(-189.3442~0℃)" and for None just "None". The number is
            // formatted with the current culture's decimal separator.
            return ResxName + (Equals(_None) ? string.Empty : string.Format("({0}~0℃)", LowerRange));
        }
        public static bool operator ==(NegativeTempRangeParam p1, NegativeTempRangeParam p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(NegativeTempRangeParam p1, NegativeTempRangeParam p2)
        {
            return !(p1.Id == p2.Id);
        }
        /// <summary>
        /// Also works as the key comparer when a boxed value is looked up in the ISetPointRecommend
        /// dictionary. A key of another struct type fails the cast and so never matches, even when
        /// its Id is the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                NegativeTempRangeParam other = (NegativeTempRangeParam)obj;
                return Id == other.Id;
            }
            catch
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// An Id not in the list gives default, with Id 0 and a null ResxName. Such a value still
        /// equals None under ==.
        /// </summary>
        public static NegativeTempRangeParam Parse(int id)
        {
            List<NegativeTempRangeParam> list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);
        }
    }

    /// <summary>
    /// Catalogue of the ranges from zero upward, keyed by Id 6 to 11. LowerRange is 0 for every
    /// initialized entry.
    /// </summary>
    public struct PositiveTempRangeParam : ISetPointRecommend
    {
        public const int IDA6B6C6D6W660 = 6;
        public const int IDA7B7C7 = 7;
        public const int IDA8B8 = 8;
        public const int IDA9B9 = 9;
        public const int IDA10 = 10;
        public const int IDA11 = 11;

        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        public string ResxName { get; set; }

        public double UpperRange { get; set; }

        public double LowerRange { get; set; }

        public int SetPointLimit { get; set; }

        private static PositiveTempRangeParam _A6B6C6D6W660;
        public static PositiveTempRangeParam A6B6C6D6W660 { get { return _A6B6C6D6W660; } }

        private static PositiveTempRangeParam _A7B7C7 = new PositiveTempRangeParam(IDA7B7C7, "A7_B7_C7", 660.323, 0, 4);
        public static PositiveTempRangeParam A7B7C7 { get { return _A7B7C7; } }

        private static PositiveTempRangeParam _A8B8 = new PositiveTempRangeParam(IDA8B8, "A8_B8", 419.527, 0, 3);
        public static PositiveTempRangeParam A8B8 { get { return _A8B8; } }

        private static PositiveTempRangeParam _A9B9 = new PositiveTempRangeParam(IDA9B9, "A9_B9", 231.928, 0, 3);
        public static PositiveTempRangeParam A9B9 { get { return _A9B9; } }

        private static PositiveTempRangeParam _A10 = new PositiveTempRangeParam(IDA10, "A10", 156.5985, 0, 2);
        public static PositiveTempRangeParam A10 { get { return _A10; } }

        private static PositiveTempRangeParam _A11 = new PositiveTempRangeParam(IDA11, "A11", 29.7646, 0, 2);

        public static PositiveTempRangeParam A11 { get { return _A11; } }

        private PositiveTempRangeParam(int id, string resxName, double upperRange, double lowerRange, int setPointLimit)
        {
            Id = id;
            ResxName = resxName;
            UpperRange = upperRange;
            LowerRange = lowerRange;
            SetPointLimit = setPointLimit;
        }

        /// <summary>
        /// Returns a new list of A7B7C7, A8B8, A9B9, A10 and A11, ordered by falling UpperRange:
        /// 660.323, 419.527, 231.928, 156.5985, 29.7646.
        /// </summary>
        public static List<PositiveTempRangeParam> GetTypeList()
        {
            return new List<PositiveTempRangeParam>
            {
                _A7B7C7,_A8B8,_A9B9,_A10,_A11
            };
        }

        /// <summary>
        /// A7B7C7 gives "A7_B7_C7(0~660.323℃)". The number uses the current culture's decimal
        /// separator.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}(0~{1}℃)", ResxName, UpperRange);
        }
        public static bool operator ==(PositiveTempRangeParam p1, PositiveTempRangeParam p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(PositiveTempRangeParam p1, PositiveTempRangeParam p2)
        {
            return !(p1.Id == p2.Id);
        }
        /// <summary>
        /// Same Id-only rule as the other catalogues. Null or a different struct type yields false
        /// through the caught cast exception.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                PositiveTempRangeParam other = (PositiveTempRangeParam)obj;
                return Id == other.Id;
            }
            catch
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return Id;
        }
        /// <summary>
        /// Only the five listed entries can be found. Any other Id, 6 included, returns default
        /// with Id 0.
        /// </summary>
        public static PositiveTempRangeParam Parse(int id)
        {
            List<PositiveTempRangeParam> list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);
        }
    }
    #endregion


    /// <summary>
    /// Adds the inspector's display name to the task data. The setter goes through the base
    /// SetPropertyValue helper, passing the backing field by ref.
    /// </summary>
    public class UserCalibrationTaskDataVM : UserCalibrationTaskData
    {
        private string _CreateUserName;
        /// <summary>
        /// 检定员的名称
        /// </summary>
        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }
            set
            {
                SetPropertyValue(ref _CreateUserName, value, () => CreateUserName);
            }
        }
    }

    /// <summary>
    /// 热工测温通用校准检定任务（点测温仪，快速热电偶、复合模块等）
    /// </summary>
    public class UserCalibrationTaskData : CalibrationTaskDataBase
    {
        /// <summary>
        /// Checks in a fixed order and stops at the first failure. Only one Chinese message comes
        /// back, even when several fields are bad; message is empty when the method returns true.
        /// </summary>
        public override bool CheckControlParam(out string message)
        {
            message = string.Empty;
            if(TaskProfile.DataCollectionTimes == 0)
            {
                message = "采集次数不可为零";
                return false;
            }
            if(TaskProfile.CalibrationGroupNum == 0)
            {
                message = "测量组数不可为零";
                return false;
            }
            if(string.IsNullOrEmpty(TaskProfile.TempControlDeviation))
            {
                message = "控温偏差为空";
                return false;
            }
            if (string.IsNullOrEmpty(TaskProfile.RefStabilityCriteria))
            {
                message = "标准器稳定性要求为空";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Folds every progress entry's set-point states into two flags, then picks the task state.
        /// It is called again after progress changes, since each call starts from scratch.
        /// </summary>
        public override void UpdateTaskState()
        {
            bool isCalibrationting = false;  //是否正在检定中
            bool isAllFinished = true;   //是否都已经完成了检定
            foreach (var progress in ProgressInfo)
            {
                // True when at least one set point has left ToBeExecuted. With 3 set points and 1
                // already Done, the count is 2 != 3, so the task counts as started.
                bool isAnySetPointStarted = progress.SetPointStateList.Where(p => p.SetPointState == CalibrationTaskSetPointState.ToBeExecuted).ToList().Count != progress.SetPointStateList.Count;
                if (isAnySetPointStarted)
                {
                    isCalibrationting = true;
                }
                // Needs every set point in this entry to be Done. An empty SetPointStateList
                // passes as 0 == 0.
                bool isAllDone = progress.SetPointStateList.Where(p => p.SetPointState == CalibrationTaskSetPointState.Done).ToList().Count == progress.SetPointStateList.Count;
                if (!isAllDone)
                {
                    isAllFinished = false;
                }
            }

            // The fourth combination, nothing started yet all finished, matches no branch and
            // leaves StateID as it was. That happens when ProgressInfo is empty or holds only
            // empty set-point lists.
            if (!isCalibrationting && !isAllFinished)   //都为false
            {
                StateID = CalibrationTaskState.TOBEEXECUTED;  //未完成
            }
            else if (isCalibrationting && !isAllFinished)   //第一个为true
            {
                StateID = CalibrationTaskState.EXECUTING;   //检定中
            }
            else if (isCalibrationting && isAllFinished)   //全为true
            {
                // The due date is measured from the moment of this call. A later call that reaches
                // DONE again recomputes it from the new current time. A PeriodType outside the
                // five cases leaves DueDate untouched.
                if (EnabledPeriod != null && EnabledPeriod.Value)
                {
                    switch (PeriodType)
                    {
                        case Configuration.PeriodType.Day:
                            DueDate = DateTime.Now.AddDays(UnderTestPeriod);
                            break;
                        case Configuration.PeriodType.Week:
                            DueDate = DateTime.Now.AddDays(UnderTestPeriod * 7);
                            break;
                        case Configuration.PeriodType.Month:
                            DueDate = DateTime.Now.AddMonths(UnderTestPeriod);
                            break;
                        case Configuration.PeriodType.Quarter:
                            // A quarter counts as three calendar months: UnderTestPeriod 2 adds 6
                            // months.
                            DueDate = DateTime.Now.AddMonths(UnderTestPeriod * 3);
                            break;
                        case Configuration.PeriodType.Year:
                            DueDate = DateTime.Now.AddYears(UnderTestPeriod);
                            break;
                    }
                }
                StateID = CalibrationTaskState.DONE;    //已完成
            }
        }

        /// <summary>
        /// Serializes an anonymous object, so the JSON holds exactly two properties, SN and State,
        /// in that order.
        /// </summary>
        public override string GetAttributes()
        {
            return JsonSerializerHelper.SerializeToString(new
            {
                SN = GetProbeListSN(ProbeList),
                State = StateID
            });
        }
        /// <summary>
        /// 检定完成后已经过检定的有效期
        /// </summary>
        /// <returns></returns>
        public override bool IsOverDue()
        {
            // Reports overdue only for a finished task with the period switched on. A task still
            // executing, or one with EnabledPeriod null, never counts as overdue.
            if (EnabledPeriod != null && EnabledPeriod.Value && StateID == CalibrationTaskState.DONE)
            {
                if (DueDate < DateTime.Now)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检定完成后剩余的有效期
        /// </summary>
        /// <returns></returns>
        public override TimeSpan RemainValidTime()
        {
            // Same gate as IsOverDue. It returns zero both when the gate fails and once DueDate
            // has passed, so a zero result alone does not tell those cases apart.
            if (EnabledPeriod != null && EnabledPeriod.Value && StateID == CalibrationTaskState.DONE)
            {
                if (DueDate >= DateTime.Now)
                {
                    return DueDate - DateTime.Now;
                }
            }
            return new TimeSpan();
        }
        /// <summary>
        /// 检定完成后已经过检定的有效期
        /// </summary>
        /// <returns></returns>
        public override TimeSpan ExpiredTime()
        {
            // Mirrors RemainValidTime: with DueDate one day behind the current time on a finished,
            // period-enabled task, it returns about one day. Before the due date it returns zero.
            if (EnabledPeriod != null && EnabledPeriod.Value && StateID == CalibrationTaskState.DONE)
            {
                if (DueDate < DateTime.Now)
                {
                    return DateTime.Now - DueDate;
                }
            }
            return new TimeSpan();
        }
    }

    #region Recommend SetPoint List
    /// <summary>
    /// Keeps one master list of labeled set points and builds every per-range list by looking up
    /// entries by label. TempRangeSetPointRecommend then ties range objects to those lists.
    /// </summary>
    public class SetPointRecommend
    {
        private const string _Ar = "Ar";
        private const string _Hg = "Hg";
        private const string _Rtp = "Rtp";
        private const string _Ga = "Ga";
        private const string _In = "In";
        private const string _Sn = "Sn";
        private const string _Zn = "Zn";
        private const string _Al = "Al";
        private const string _Ag = "Ag";
        private const string _Cu = "Cu";

        /// <summary>
        /// 判断是不是建议设定点
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsRecommendSetPoint(string value, out string labeling)
        {
            // Matches on the exact string. "-189.344" finds the Ar entry, while "-189.3442" or
            // "-189.3440" find nothing and return false with an empty labeling.
            var setPoint = AllRecommendSetPointList.Where(p => p.SetPointValue == value).Select(p => p).FirstOrDefault();
            if (setPoint != null)
            {
                labeling = setPoint.Labeling;
                return true;
            }
            labeling = string.Empty;
            return false;
        }

        /// <summary>
        /// Static field initializers run in textual order, so this list has to stay above the
        /// sublists. If it were declared after them, their Where calls would run on null and type
        /// initialization would fail. Only the Rtp entry sets DeleteButtonIsEnable and IsCanChange
        /// to false.
        /// </summary>
        private static ObservableCollection<UserCalibrationTaskSetPoint> AllRecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            new UserCalibrationTaskSetPoint{ SetPointValue = "-189.344", Labeling = _Ar},
            new UserCalibrationTaskSetPoint{ SetPointValue = "-38.834", Labeling = _Hg},
            new UserCalibrationTaskSetPoint{ SetPointValue = "0.01", DeleteButtonIsEnable = false,IsCanChange=false,Labeling = _Rtp },
            new UserCalibrationTaskSetPoint{ SetPointValue = "29.765", Labeling = _Ga},
            new UserCalibrationTaskSetPoint{ SetPointValue = "156.598", Labeling = _In},
            new UserCalibrationTaskSetPoint{ SetPointValue = "231.928", Labeling = _Sn},
            new UserCalibrationTaskSetPoint{ SetPointValue = "419.527", Labeling = _Zn},
            new UserCalibrationTaskSetPoint{ SetPointValue = "660.323", Labeling = _Al},
            new UserCalibrationTaskSetPoint{ SetPointValue = "961.78", Labeling = _Ag},
            new UserCalibrationTaskSetPoint{ SetPointValue = "1084.62", Labeling = _Cu}
        };

        /// <summary>
        /// Sublists hold the same element objects as the master list; nothing is copied. Changing a
        /// property on one element through any list shows up in every list that contains it.
        /// </summary>
        public static ObservableCollection<UserCalibrationTaskSetPoint> TCRecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Zn).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Al).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Cu).Select(p => p).FirstOrDefault()
        };

        /// <summary>
        /// Every positive-range list starts with the Rtp entry, so each carries its false
        /// DeleteButtonIsEnable and IsCanChange flags. The rest follow in the order given here.
        /// </summary>
        public static ObservableCollection<UserCalibrationTaskSetPoint> PositiveA7B7C7RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Rtp).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Sn).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Zn).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Al).Select(p => p).FirstOrDefault()
        };

        public static ObservableCollection<UserCalibrationTaskSetPoint> PositiveA8B8RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Rtp).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Sn).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Zn).Select(p => p).FirstOrDefault()
        };

        public static ObservableCollection<UserCalibrationTaskSetPoint> PositiveA9B9RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Rtp).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _In).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Sn).Select(p => p).FirstOrDefault()
        };

        public static ObservableCollection<UserCalibrationTaskSetPoint> PositiveA10RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Rtp).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _In).Select(p => p).FirstOrDefault()
        };

        public static ObservableCollection<UserCalibrationTaskSetPoint> PositiveA11RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Rtp).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Ga).Select(p => p).FirstOrDefault()
        };

        /// <summary>
        /// The two negative-range lists put the higher value first: Hg before Ar, and Ga before Hg.
        /// </summary>
        public static ObservableCollection<UserCalibrationTaskSetPoint> NegativeA4B4RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Hg).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Ar).Select(p => p).FirstOrDefault()
        };

        public static ObservableCollection<UserCalibrationTaskSetPoint> NegativeA5B5RecommendSetPointList = new ObservableCollection<UserCalibrationTaskSetPoint>
        {
            AllRecommendSetPointList.Where(p => p.Labeling == _Ga).Select(p => p).FirstOrDefault(),
            AllRecommendSetPointList.Where(p => p.Labeling == _Hg).Select(p => p).FirstOrDefault()
        };
        /// <summary>
        /// Keys are boxed structs compared with their Id-based Equals and GetHashCode, so a lookup
        /// works with any copy carrying the same Id and type. A6B6C6D6W660 maps to null, so a
        /// successful lookup can still return null, and callers need to check for it. Two equal
        /// keys would throw while the type initializes.
        /// </summary>
        public static Dictionary<ISetPointRecommend, ObservableCollection<UserCalibrationTaskSetPoint>> TempRangeSetPointRecommend = new Dictionary<ISetPointRecommend, ObservableCollection<UserCalibrationTaskSetPoint>>()
        {
            { TCTempRangeParam.TC, TCRecommendSetPointList },
            { PositiveTempRangeParam.A6B6C6D6W660, null },
            { PositiveTempRangeParam.A7B7C7, PositiveA7B7C7RecommendSetPointList },
            { PositiveTempRangeParam.A8B8, PositiveA8B8RecommendSetPointList },
            { PositiveTempRangeParam.A9B9, PositiveA9B9RecommendSetPointList },
            { PositiveTempRangeParam.A10, PositiveA10RecommendSetPointList },
            { PositiveTempRangeParam.A11, PositiveA11RecommendSetPointList },
            { NegativeTempRangeParam.A4B4, NegativeA4B4RecommendSetPointList },
            { NegativeTempRangeParam.A5B5, NegativeA5B5RecommendSetPointList }
        };
    }
    #endregion
}
