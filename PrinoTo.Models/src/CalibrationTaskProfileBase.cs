/*
 * Holds the settings of a calibration task profile and raises change notification through
 * SetPropertyValue on each settable property except CalibrationTaskProfileID. Tolerances are
 * stored as text, and the D-prefixed properties parse them into doubles on each read. A JSON
 * converter is given the name of the property that holds the type key and the attribute that
 * concrete profiles carry, and IsEqualType matches that key by exact string comparison.
 * MeasureConfig is not saved, so InitializeDataProcessing has to run after loading before
 * StandardSensorAccuracy can use its digits. Rounding and unit conversion are left to subclasses.
 */
using PrinoTo.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Configuration;
using Newtonsoft.Json;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
    /// <summary>
    /// The converter uses the property named by CalibrationTaskProfileBaseJsonConverter.TypeName to
    /// handle concrete profile types.
    /// </summary>
    [JsonConverter(typeof(CalibrationTaskProfileBaseJsonConverter))]
    public abstract class CalibrationTaskProfileBase : SimpleViewModel, IDataProcessing
    {
        #region comma

        private string _TempControlDeviation;
        private int _DataCollectionTimes;
        private PrinoToTimeSpan _DataCollectionTimeInterval;
        private int _CalibrationGroupNum;
        private string _RefStabilityCriteria;
        private PrinoToTimeSpan _RefStabilityTime;
        private string _ProbeStabilityCriteria;
        private PrinoToTimeSpan _ProbeStabilityTime;
        private MeasureInfoConfig _MeasureConfig;
        private PrinoToTimeSpan _HoldingTime;
        private ObservableCollection<CalibrationTaskSetPointBase> _SetPoints;

        #region property
        /// <summary>
        /// The converter finds this property by the name that TypeName returns, so renaming it
        /// breaks loading of saved profiles. It is a plain auto-property, so setting it raises no
        /// change notification.
        /// </summary>
        public string CalibrationTaskProfileID { get; set; }


        /// <summary>
        /// Parsed from TempControlDeviation with the current culture on each read. Null, empty or
        /// unparsable text gives NaN, and any comparison with NaN is false.
        /// </summary>
        [JsonIgnore]
        public double DTempControlDeviation
        {
            get
            {
                // double.TryParse(string) accepts thousands separators in the current culture, so
                // under an English culture "1,000" reads as 1000 rather than NaN.
                return double.TryParse(this.TempControlDeviation, out double result) ? result : double.NaN;
            }
        }
        public string TempControlDeviation
        {
            get => _TempControlDeviation;
            set => this.SetPropertyValue(ref _TempControlDeviation, value, () => this.TempControlDeviation);
        }
        public int DataCollectionTimes
        {
            get => _DataCollectionTimes;
            set => this.SetPropertyValue(ref _DataCollectionTimes, value, () => this.DataCollectionTimes);
        }

        public PrinoToTimeSpan DataCollectionTimeInterval
        {
            get => _DataCollectionTimeInterval;
            set => this.SetPropertyValue(ref _DataCollectionTimeInterval, value, () => this.DataCollectionTimeInterval);
        }
        public int CalibrationGroupNum
        {
            get => _CalibrationGroupNum;
            set => this.SetPropertyValue(ref _CalibrationGroupNum, value, () => this.CalibrationGroupNum);
        }
        /// <summary>
        /// Same rule as DTempControlDeviation: "0.5" gives 0.5, and "abc" or null gives NaN.
        /// </summary>
        [JsonIgnore]
        public double DRefStabilityCriteria
        {
            get
            {
                return double.TryParse(this.RefStabilityCriteria, out double result) ? result : double.NaN;
            }
        }
        public string RefStabilityCriteria
        {
            get => _RefStabilityCriteria;
            set => this.SetPropertyValue(ref _RefStabilityCriteria, value, () => this.RefStabilityCriteria);
        }
        public PrinoToTimeSpan RefStabilityTime
        {
            get => _RefStabilityTime;
            set => this.SetPropertyValue(ref _RefStabilityTime, value, () => this.RefStabilityTime);
        }
        /// <summary>
        /// Same parse rule as DTempControlDeviation. Because it is computed on each read, a change
        /// to ProbeStabilityCriteria shows up on the next read with no cached value to clear.
        /// </summary>
        [JsonIgnore]
        public double DProbeStabilityCriteria
        {
            get
            {
                return double.TryParse(this.ProbeStabilityCriteria, out double result) ? result : double.NaN;
            }
        }

        public string ProbeStabilityCriteria
        {
            get => _ProbeStabilityCriteria;
            set => this.SetPropertyValue(ref _ProbeStabilityCriteria, value, () => this.ProbeStabilityCriteria);
        }
        public PrinoToTimeSpan ProbeStabilityTime
        {
            get => _ProbeStabilityTime;
            set => this.SetPropertyValue(ref _ProbeStabilityTime, value, () => this.ProbeStabilityTime);
        }

        /// <summary>
        /// Not saved. After loading it stays null until InitializeDataProcessing sets it, and
        /// StandardSensorAccuracy then falls back to 3.
        /// </summary>
        [JsonIgnore]
        public MeasureInfoConfig MeasureConfig
        {
            get => _MeasureConfig;
            set => this.SetPropertyValue(ref _MeasureConfig, value, () => this.MeasureConfig);
        }
        public PrinoToTimeSpan HoldingTime
        {
            get => _HoldingTime;
            set => this.SetPropertyValue(ref _HoldingTime, value, () => this.HoldingTime);
        }
        /// <summary>
        /// CheckBasicsParam reads SetPoints.Count, so a null collection makes that check throw.
        /// Items added to or removed from the collection are reported by the ObservableCollection
        /// itself, not by this setter.
        /// </summary>
        public ObservableCollection<CalibrationTaskSetPointBase> SetPoints
        {
            get => _SetPoints;
            set => this.SetPropertyValue(ref _SetPoints, value, () => this.SetPoints);
        }

        #endregion

        #endregion

        #region function

        public abstract void RoundDataDecimalDigits();

        #endregion
         
        /// <summary>
        /// Takes the first Temperature config and ignores any later ones. With none, MeasureConfig
        /// becomes null. A null sequence throws.
        /// </summary>
        public void InitializeDataProcessing(IEnumerable<MeasureInfoConfig> configs)
        {
            // With configs [Humidity, Temperature with 2 digits, Temperature with 1 digit], the
            // 2-digit config is taken, and StandardSensorAccuracy becomes 3. A null element in
            // configs throws when its MeasureType is read.
            this.MeasureConfig = configs.FirstOrDefault(t => t.MeasureType == MeasureType.Temperature);
        }

        /// <summary>
        /// Takes the same kind of config sequence as InitializeDataProcessing.
        /// </summary>
        public abstract void UnitConvert(IEnumerable<MeasureInfoConfig> configs);
    }

    /// <summary>
    /// The type arguments are the base type to build, the type of the key value and the attribute
    /// used to find the matching subclass.
    /// </summary>
    public class CalibrationTaskProfileBaseJsonConverter : CommonJsonConverter<CalibrationTaskProfileBase, string,CalibrationTaskProfileAttribute>
    {
        protected override string TypeName
        {
            get
            {
                // Must match the name of the CalibrationTaskProfileID property.
                return "CalibrationTaskProfileID";
            }
        }
    }

    /// <summary>
    /// A concrete profile carries this attribute with the same text it stores in
    /// CalibrationTaskProfileID. Type stays settable after construction.
    /// </summary>
    public class CalibrationTaskProfileAttribute : Attribute, ITypeLocator<string>
    {
        public string Type { get; set; }
        public CalibrationTaskProfileAttribute(string type)
        {
            this.Type = type;
        }
        /// <summary>
        /// Exact, case-sensitive string comparison.
        /// </summary>
        public bool IsEqualType(string type)
        {
            // String == is also true when both sides are null, so an attribute with a null Type
            // matches a missing key.
            return this.Type == type;
        }
    }
}
