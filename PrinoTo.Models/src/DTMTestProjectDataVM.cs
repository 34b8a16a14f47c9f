/*
 * Backs one DTM channel's row in the view. It holds a fixed channel index, usage and mode flags,
 * the chosen sensor's name, serial number and ID, a temperature unit, a TSensorConverterBase, and
 * several readings. Most readings are kept twice, once as a string and once as a double, in
 * separate fields that nothing here keeps in step. The channel index is fixed at construction
 * through a private setter. Every other property is public, and all of them are stored through
 * SetPropertyValue from the SimpleViewModel base.
 */
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;
using System;
using Selbera.Domain;
using Selbera.Log;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    public class DTMTestProjectDataVM: SimpleViewModel
    {
        /// <summary>
        /// Only the constructor assigns this, because the setter is private, so one instance stands
        /// for one channel for its whole life.
        /// </summary>
        DTMChannel _ChannelIndex;
        string _ChannelNum;
        /// <summary>
        /// Unlike the readings below, this value has only a string form with no double twin, so any
        /// arithmetic on it needs a parse by the caller.
        /// </summary>
        string _ColdDeviationValue;
        bool _IsHaveOriginal;
        bool _IsInUsed;
        bool _IsUsedByTask;
        bool _IsTC;
        bool _IsIndustry;
        /// <summary>
        /// These bools start false and are set independently. Nothing here stops IsTC and
        /// IsIndustry from both being true, and nothing clears the sensor fields when
        /// IsSelectSensor goes false.
        /// </summary>
        bool _IsSelectSensor;
        /// <summary>
        /// CalculatedValue, TestValue, OriginValue, ColdTestValue and ColdOriginValue each have a
        /// double twin. Writing the string does not parse it into the double, and writing the
        /// double does not format the string, so callers must set both forms.
        /// </summary>
        string _CalculatedValue;
        double _CalculatedValueDouble;
        string _TestValue;
        double _TestValueDouble;
        string _OriginValue;
        double _OriginValueDouble;
        string _ColdTestValue;
        double _ColdTestValueDouble;

        string _ColdOriginValue;
        double _ColdOriginValueDouble;

        /// <summary>
        /// The three sensor fields are strings that start null, so a channel with no sensor chosen
        /// holds null rather than empty text.
        /// </summary>
        string _SensorName;
        string _SensorSn;
        string _SensorId;
        /// <summary>
        /// The unit and the converter start at their defaults and change only when a caller assigns
        /// them; nothing here recomputes the readings when either one changes.
        /// </summary>
        Unit _TempValueUnit;
        TSensorConverterBase _Converter;


        /// <summary>
        /// The index goes through the private ChannelIndex setter, so it is stored in the same way
        /// as every other property.
        /// </summary>
        public DTMTestProjectDataVM(DTMChannel index)
        {
            ChannelIndex = index;
        }

        /// <summary>
        /// 通道索引，该通道与DTM机器的通道一一对应
        /// </summary>
        public DTMChannel ChannelIndex
        {
            get
            {
                return _ChannelIndex;
            }
            private set
            {
                SetPropertyValue(ref _ChannelIndex, value, () => ChannelIndex);
            }

        }

        /// <summary>
        /// ChannelNum is a free string kept apart from ChannelIndex; nothing here derives one from
        /// the other.
        /// </summary>
        public string ChannelNum
        {
            get
            {
                return _ChannelNum;
            }
            set
            {
                SetPropertyValue(ref _ChannelNum, value, () => ChannelNum);
            }
        }

        public string ColdDeviationValue
        {
            get
            {
                return _ColdDeviationValue;
            }
            set
            {
                SetPropertyValue(ref _ColdDeviationValue, value, () => ColdDeviationValue);
            }
        }

        public bool IsHaveOriginal
        {
            get
            {
                return _IsHaveOriginal;
            }
            set
            {
                SetPropertyValue(ref _IsHaveOriginal, value, () => IsHaveOriginal);
            }
        }

        public bool IsInUsed
        {
            get
            {
                return _IsInUsed;
            }
            set
            {
                SetPropertyValue(ref _IsInUsed, value, () => IsInUsed);
            }
        }

        public bool IsUsedByTask
        {
            get
            {
                return _IsUsedByTask;
            }
            set
            {
                SetPropertyValue(ref _IsUsedByTask, value, () => IsUsedByTask);
            }
        }

        public bool IsTC
        {
            get
            {
                return _IsTC;
            }
            set
            {
                SetPropertyValue(ref _IsTC, value, () => IsTC);
            }
        }

        public bool IsIndustry
        {
            get
            {
                return _IsIndustry;
            }
            set
            {
                SetPropertyValue(ref _IsIndustry, value, () => IsIndustry);
            }
        }

        public bool IsSelectSensor
        {
            get
            {
                return _IsSelectSensor;
            }
            set
            {
                SetPropertyValue(ref _IsSelectSensor, value, () => IsSelectSensor);
            }
        }

        public string CalculatedValue
        {
            get
            {
                return _CalculatedValue;
            }
            set
            {
                SetPropertyValue(ref _CalculatedValue, value, () => CalculatedValue);
            }
        }

        /// <summary>
        /// This value is not derived here from TestValueDouble or from the converter; it holds
        /// whatever the caller last stored.
        /// </summary>
        public double CalculatedValueDouble
        {
            get
            {

                return _CalculatedValueDouble;
            }
            set
            {
                SetPropertyValue(ref _CalculatedValueDouble, value, () => CalculatedValueDouble);
            }
        }

        public string TestValue
        {
            get
            {
                return _TestValue;
            }
            set
            {
                SetPropertyValue(ref _TestValue, value, () => TestValue);
            }
        }

        public double TestValueDouble
        {
            get
            {
                return _TestValueDouble;
            }
            set
            {
                SetPropertyValue(ref _TestValueDouble, value, () => TestValueDouble);
            }
        }

        public string OriginValue
        {
            get
            {
                return _OriginValue;
            }
            set
            {
                SetPropertyValue(ref _OriginValue, value, () => OriginValue);
            }
        }

        public double OriginValueDouble
        {
            get
            {
                return _OriginValueDouble;
            }
            set
            {
                SetPropertyValue(ref _OriginValueDouble, value, () => OriginValueDouble);
            }
        }

        public string ColdTestValue
        {
            get
            {
                return _ColdTestValue;
            }
            set
            {
                SetPropertyValue(ref _ColdTestValue, value, () => ColdTestValue);
            }
        }

        public double ColdTestValueDouble
        {
            get
            {
                return _ColdTestValueDouble;
            }
            set
            {
                SetPropertyValue(ref _ColdTestValueDouble, value, () => ColdTestValueDouble);
            }
        }

        public string ColdOriginValue
        {
            get
            {
                return _ColdOriginValue;
            }
            set
            {
                SetPropertyValue(ref _ColdOriginValue, value, () => ColdOriginValue);
            }
        }

        public double ColdOriginValueDouble
        {
            get
            {
                return _ColdOriginValueDouble;
            }
            set
            {
                SetPropertyValue(ref _ColdOriginValueDouble, value, () => ColdOriginValueDouble);
            }
        }

        public string SensorName
        {
            get
            {
                return _SensorName;
            }
            set
            {
                SetPropertyValue(ref _SensorName, value, () => SensorName);
            }
        }

        public string SensorSn
        {
            get
            {
                return _SensorSn;
            }
            set
            {
                SetPropertyValue(ref _SensorSn, value, () => SensorSn);
            }
        }

        public string SensorId
        {
            get
            {
                return _SensorId;
            }
            set
            {
                SetPropertyValue(ref _SensorId, value, () => SensorId);
            }
        }

        public Unit TempValueUnit
        {
            get
            {
                return _TempValueUnit;
            }
            set
            {
                SetPropertyValue(ref _TempValueUnit, value, () => TempValueUnit);
            }
        }

        /// <summary>
        /// The converter is stored exactly as given, including null, and no code in this class
        /// calls it.
        /// </summary>
        public TSensorConverterBase Converter
        {
            get
            {
                return _Converter;
            }
            set
            {
                SetPropertyValue(ref _Converter, value, () => Converter);
            }
        }
    }
}
