/*
 * Abstract base for calibration task data, holding the task's number, profile, measurement
 * configs, devices, probes, reference sources, state and validity-period settings as properties
 * whose setters go through SetPropertyValue. Subclasses supply state updates, due-date arithmetic
 * and control-parameter checks. State and device type are persisted as integer IDs and exposed
 * through JsonIgnore wrappers that parse them on each read. A trailing group of JsonIgnore
 * auto-properties holds runtime selections such as the temperature source, reference sensor, read
 * channel and group index. Validation is split: CheckBasicsParam covers the SN and set points,
 * while the abstract CheckControlParam is left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using PrinoTo.Configuration;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    public abstract class CalibrationTaskDataBase : Entity
    {
        #region Comma
        private string _SN;
        private string _Remarks;
        private CalibrationTaskProfileBase _TaskProfile;
        private ObservableCollection<MeasureInfoConfig> _MeasureConfigs;
        private List<LabDeviceRecorderBase> _DeviceList;
        private List<LabDeviceProbe> _ProbeList;
        private List<TempReferenceVM>  _TempFieldList;
        private List<ReferenceSensor>  _ReferenceSensorList;
        private DTMInfo _DTMInformation;
        private ProcessInfo _ProcessInfo;
        private int _StateID;
        private List<CalibrationProgressInfo>  _ProgressInfo;
        private PeriodType _PeriodType;
        private DateTime _DueDate;
        private int _CalibrationDeviceTypeID;
        /// <summary>
        /// 编号
        /// </summary>
        public string SN
        {
            get => _SN;
            set => this.SetPropertyValue(ref _SN, value, () => this.SN);
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get => _Remarks;
            set => this.SetPropertyValue(ref _Remarks, value, () => this.Remarks);
        }
        /// <summary>
        /// 校准任务配置信息
        /// </summary>
        public CalibrationTaskProfileBase TaskProfile
        {
            get => _TaskProfile;
            set => this.SetPropertyValue(ref _TaskProfile, value, () => this.TaskProfile);
        }
        /// <summary>
        /// 校准任务使用的测量类型
        /// </summary>
        public ObservableCollection<MeasureInfoConfig> MeasureConfigs
        {
            get => _MeasureConfigs;
            set => this.SetPropertyValue(ref _MeasureConfigs, value, () => this.MeasureConfigs);
        }
        /// <summary>
        /// 设备信息，导入数据时选择
        /// </summary>
        public List<LabDeviceRecorderBase> DeviceList
        {
            get => _DeviceList;
            set => this.SetPropertyValue(ref _DeviceList, value, () => this.DeviceList);
        }

        /// <summary>
        /// 探头信息，导入数据时选择
        /// </summary>
        public List<LabDeviceProbe> ProbeList
        {
            get => _ProbeList;
            set => this.SetPropertyValue(ref _ProbeList, value, () => this.ProbeList);
        }

        public List<TempReferenceVM>  TempFieldList
        {
            get => _TempFieldList;
            set => this.SetPropertyValue(ref _TempFieldList, value, () => this.TempFieldList);
        }

        public List<ReferenceSensor>  ReferenceSensorList
        {
            get => _ReferenceSensorList;
            set => this.SetPropertyValue(ref _ReferenceSensorList, value, () => this.ReferenceSensorList);
        }

        /// <summary>
        /// 校准任务的校准传感器信息
        /// </summary>
        public DTMInfo DTMInformation
        {
            get => _DTMInformation;
            set => this.SetPropertyValue(ref _DTMInformation, value, () => DTMInformation);
        }
        public ProcessInfo  ProcessInfo
        {
            get => _ProcessInfo;
            set => this.SetPropertyValue(ref _ProcessInfo, value, () => this.ProcessInfo);
        }
        /// <summary>
        /// 状态ID
        /// </summary>
        public int StateID
        {
            get => _StateID;
            set => this.SetPropertyValue(ref _StateID, value, () => this.StateID);
        }
        /// <summary>
        /// Derived from StateID on every read and left out of JSON, so only the integer ID is
        /// persisted.
        /// </summary>
        [JsonIgnore]
        public CalibrationTaskState State { get => CalibrationTaskState.Parse(StateID); }

        public List<CalibrationProgressInfo>  ProgressInfo
        {
            get => _ProgressInfo;
            set => this.SetPropertyValue(ref _ProgressInfo, value, () => this.ProgressInfo);
        }

        /// <summary>
        /// Nullable, but it starts as false, so a new task has the validity period switched off
        /// rather than unknown.
        /// </summary>
        private Nullable<bool> _EnabledPeriod = false;
        /// <summary>
        /// 是否启用校准有效期
        /// </summary>
        public Nullable<bool>  EnabledPeriod
        {
            get => _EnabledPeriod;
            set => this.SetPropertyValue(ref _EnabledPeriod, value, () => this.EnabledPeriod);
        }

        /// <summary>
        /// Starts at 6. Field initializers run before the constructor body, so any later assignment
        /// through the setter replaces this value.
        /// </summary>
        private int _UnderTestPeriod = 6;
        /// <summary>
        /// 使用有效期
        /// </summary>
        public int UnderTestPeriod
        {
            get => _UnderTestPeriod;
            set => this.SetPropertyValue(ref _UnderTestPeriod, value, () => this.UnderTestPeriod);
        }

        public PeriodType  PeriodType
        {
            get => _PeriodType;
            set => this.SetPropertyValue(ref _PeriodType, value, () => this.PeriodType);
        }

        public DateTime DueDate
        {
            get => _DueDate;
            set => this.SetPropertyValue(ref _DueDate, value, () => this.DueDate);
        }

        /// <summary>
        /// 校准设备类型,测试设备
        /// </summary>
        [JsonIgnore]
        public PeripheralDeviceType CalibrationDeviceType
        {
            // Parsed from CalibrationDeviceTypeID on each read; JsonIgnore means only the integer
            // ID is stored.
            get => PeripheralDeviceType.Parse(CalibrationDeviceTypeID);
        }

        public int CalibrationDeviceTypeID
        {
            get => _CalibrationDeviceTypeID;
            set => this.SetPropertyValue(ref _CalibrationDeviceTypeID, value, () => this.CalibrationDeviceTypeID);
        }

        #endregion

        #region function       

        /// <summary>
        /// Subclasses supply the state update, the overdue test and the time spans.
        /// CheckControlParam uses the same bool-plus-out-message shape as CheckBasicsParam.
        /// </summary>
        public abstract void UpdateTaskState();
        public abstract bool IsOverDue();
        public abstract TimeSpan RemainValidTime();
        public abstract TimeSpan ExpiredTime();
        public abstract bool CheckControlParam(out string message);

        public CalibrationTaskDataBase()
        {
            // Every new task starts in the to-be-executed state before any caller assigns StateID.
            this.StateID = CalibrationTaskState.TOBEEXECUTED;
        }

        /// <summary>
        /// 校准任务必备的属性
        /// </summary>
        public override string GetAttributes()
        {
            // The base task reports no required attributes and returns an empty string.
            return string.Empty;
        }
        /// <summary>
        /// Builds a comma-bounded list of probe SNs. Probes with SN "A" and "B" give ",A,B,", and
        /// an empty list gives ",". Every SN ends up with a comma on each side. probeList must not
        /// be null, or the foreach throws.
        /// </summary>
        protected string GetProbeListSN(List<LabDeviceProbe> probeList)
        {
            string SN = string.Empty;
            foreach (LabDeviceProbe probe in probeList)
            {
                SN += "," + probe.SN;
            }
            return SN + ",";
        }

        /// <summary>
        /// 检测计划常规参数是否正确
        /// </summary>
        /// <param name="message"></param>
        public bool CheckBasicsParam(out string message)
        {
            // message stays empty when both checks pass. SN is checked first, so a task missing
            // both its SN and its set points reports only the SN error.
            message = string.Empty;
            if (string.IsNullOrEmpty(this.SN))
            {
                message = MultiLanguageBase.CombineMultiLanguage(new List<string>() { "Calibration", "Number", "IsEmpty" });
                return false;
            }
            // TaskProfile and its SetPoints list must be non-null here, or this line throws
            // instead of returning false.
            if (this.TaskProfile.SetPoints.Count == 0)
            {
                message = MultiLanguageBase.CombineMultiLanguage(new List<string>() { "SetPoint", "IsEmpty" });
                return false;
            }
            return true;
        }
       
        [JsonIgnore]
        public int  StandardSensorAccuracy
        {
            // Returns one more digit than the measurement config shows: DecimalDigits 2 gives 3.
            // With no MeasureConfig the result is 3. TaskProfile itself must not be null.
            get
            {
                if (TaskProfile.MeasureConfig == null)
                {
                    return 3;
                }
                else
                { 
                    return TaskProfile.MeasureConfig.DecimalDigits + 1; 
                }
                 
            }
        }

    
        /// <summary>
        /// From here on the properties are runtime-only selections excluded from JSON. A reloaded
        /// task therefore starts with their type defaults, and SelectGroupIndex starts at 0.
        /// </summary>
        [JsonIgnore]
        public TemperatureSourceCommType TempCommType
        {
            get;
            set;
        }

        
        [JsonIgnore]
        public TempReferenceVM CurrentTempSourceInfo
        {
            get;
            set;
        }

        [JsonIgnore]
        public ReferenceSensorVM CurrentReferSensorInfo
        {
            get;
            set;
        }

        [JsonIgnore]
        public ReferReadType  ReferReadType
        {
            get;
            set;
        }
        [JsonIgnore]
        public ReferReadChannel  ReferReadChannel 
        {
            get;
            set;
        }

        [JsonIgnore]
        public int SelectGroupIndex
        {
            get;
            set;
        }

        #endregion
    }
}
