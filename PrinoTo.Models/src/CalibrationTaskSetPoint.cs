/*
 * Abstract base for one calibration set point. It keeps a generated ID, the target value as text
 * and a holding time. It also holds runtime-only selection, sequence, measurement config and
 * state, and declares data-processing, rounding and unit-conversion hooks for subclasses. JSON
 * goes through CalibrationTaskSetPointBaseJsonConverter, keyed on the CalibrationTaskSetPointID
 * name, with CalibrationTaskSetPointAttribute as the type-matching attribute. The static
 * RoundDataHandlerOverAccuracy formats a value at a required accuracy only when it has fewer
 * digits than that.
 */
using System;
using System.Collections.Generic;
using PrinoTo.Windows.Mvvm;
using Cal2.Core.Interfaces;
using PrinoTo.Configuration;
using PrinoTo.Framework;
using Newtonsoft.Json;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
    [JsonConverter(typeof(CalibrationTaskSetPointBaseJsonConverter))]
    public abstract class CalibrationTaskSetPointBase : SimpleViewModel, ISequencedObject, IDataProcessing
    {
        #region property
        private string _ID;
        private bool _IsSelected;
        private int _SequenceNumber;
        private string _SetPointValue;
        private MeasureInfoConfig _MeasureConfig;
        private PrinoToTimeSpan _HoldingTime;
        private CalibrationTaskSetPointState _State;

        public CalibrationTaskSetPointBase()
        {
            // Each instance gets a fresh ID at construction; assigning ID afterwards replaces it.
            this.ID= Core.GuidPrinoTo.GuidTo16String();
        }

        public string ID
        {
            get => _ID;
            set => this.SetPropertyValue(ref _ID , value, () => this.ID);
        }

        public string CalibrationTaskSetPointID { get; set; }


        [JsonIgnore]
        public bool IsSelected
        {
            get => _IsSelected;
            set => this.SetPropertyValue(ref _IsSelected, value, () => this.IsSelected);
        }
        [JsonIgnore]
        public int SequenceNumber
        {
            get => _SequenceNumber;
            set => this.SetPropertyValue(ref _SequenceNumber, value, () => this.SequenceNumber);
        }

        [JsonIgnore]
        public double DSetPointValue
        {
            get
            {
                // Parses the stored text with the current culture. "12.5" gives 12.5, while null,
                // empty or non-numeric text gives NaN. Callers must test with double.IsNaN, since
                // every comparison with NaN is false.
                return double.TryParse(this._SetPointValue, out double result) ? result : double.NaN;
            }
        }
        public string SetPointValue
        {
            get => this._SetPointValue;
            set => this.SetPropertyValue(ref _SetPointValue, value, () => this.SetPointValue);
        }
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
        /// Not serialized, so a deserialized set point holds the default struct (Id 0, ResxName
        /// null). That default equals none of the named states until State is assigned.
        /// </summary>
        [JsonIgnore]
        public CalibrationTaskSetPointState State
        {
            get => _State;

            set => this.SetPropertyValue(ref _State, value, () => this.State);
        }

        #endregion

        #region function
        public abstract void InitializeDataProcessing(IEnumerable<MeasureInfoConfig> configs);

        public static string RoundDataHandlerOverAccuracy(double value, int accuracy)
        {
            string roundData;

            // When GetDataDigits reports fewer digits than accuracy, the value goes through
            // DecimalDigitsRound.Round at that accuracy. Otherwise its plain ToString form is
            // returned unchanged.
            int digit = DecimalDigitsRound.GetDataDigits(value);
            if (digit < accuracy)
            {
                roundData = DecimalDigitsRound.Round(value, accuracy);
            }
            else
            {
                roundData = value.ToString();
            }

            return roundData;
        }

        public abstract void RoundDataDecimalDigits();

        public abstract void UnitConvert(IEnumerable<MeasureInfoConfig> configs);
        #endregion
    }
    public class CalibrationTaskSetPointBaseJsonConverter : CommonJsonConverter<CalibrationTaskSetPointBase, string, CalibrationTaskSetPointAttribute>
    {
        protected override string TypeName
        {
            get
            {
                // Matches the name of the CalibrationTaskSetPointID property declared on the base
                // class.
                return "CalibrationTaskSetPointID";
            }
        }
    }

    public class CalibrationTaskSetPointAttribute : Attribute, ITypeLocator<string>
    {
        public string Type { get; set; }
        public CalibrationTaskSetPointAttribute(string type)
        {
            this.Type = type;
        }
        public bool IsEqualType(string type)
        {
            // Exact, case-sensitive string comparison; a null Type matches only a null key.
            return this.Type == type;
        }
    }
}
