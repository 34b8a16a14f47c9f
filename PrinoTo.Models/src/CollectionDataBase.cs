/*
 * Holds single readings taken during a calibration. Each value is kept as the string that was
 * entered or read, with a parsed double beside it. The concrete reading types for thermocouples,
 * resistance thermometers and glass thermometers each write a fixed CollectionDataID in their
 * constructor, and the same string is on their CollectionDataAttribute. The JSON converter is
 * given CollectionDataID as its type-name property, so a serialized reading carries the tag that
 * the attribute matches on. Units and all parsed doubles are JsonIgnore, so only the strings and
 * the ID go through JSON.
 */
using PrinoTo.Utils;
using Newtonsoft.Json;
using Selbera.Domain;

namespace PrinoTo.Models
{
    /// <summary>
    /// 综合校准数据对象基类
    /// </summary>
    [JsonConverter(typeof(CollectionDataBaseJsonConverter))]
    public abstract class CollectionDataBase : PrinoTo.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Type tag written to JSON. Each concrete subclass sets it in its constructor to the same
        /// text as its CollectionDataAttribute, so the two must be changed together.
        /// </summary>
        public string CollectionDataID { get; set; }

        /// <summary>
        /// Numeric view of Value. A parseable number is returned as is, "+OL" becomes positive
        /// infinity and "-OL" negative infinity. Anything else, including null or empty, gives NaN,
        /// which then carries through any Average taken over readings. Parsing follows the current
        /// culture.
        /// </summary>
        [JsonIgnore]
        public double DValue
        {
            get
            {
                if (double.TryParse(Value, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    if (Value == "+OL")
                    {
                        return double.PositiveInfinity;
                    }
                    else if (Value == "-OL")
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

        private string _Value;
        /// <summary>
        /// 测量值(string)
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                SetPropertyValue(ref _Value, value, () => Value);
            }
        }

        /// <summary>
        /// Excluded from JSON, so a deserialized reading comes back without its unit until one is
        /// assigned again.
        /// </summary>
        private Unit _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        [JsonIgnore]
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
    }

    /// <summary>
    /// 温度传感器校准数据对象
    /// </summary>
    public abstract class TemperatureSensorCollectionData : CollectionDataBase
    {
        /// <summary>
        /// Unlike DValue, only plain numbers parse here. "+OL", "-OL", null and other text all give
        /// NaN.
        /// </summary>
        [JsonIgnore]
        public double DElectricityValue
        {
            get
            {
                if (double.TryParse(ElectricityValue, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        private string _ElectricityValue;
        /// <summary>
        /// 电热值单位µV或Ω(string)
        /// </summary>
        public string ElectricityValue
        {
            get
            {
                return _ElectricityValue;
            }
            set
            {
                SetPropertyValue(ref _ElectricityValue, value, () => ElectricityValue);
            }
        }
    }

    /// <summary>
    /// TC校准用数据对象
    /// </summary>
    [CollectionData("TCCollectionData")]
    public class TCCollectionData : TemperatureSensorCollectionData
    {
        public TCCollectionData()
        {
            // Must stay identical to the CollectionDataAttribute string on this class for the JSON
            // type tag to line up.
            CollectionDataID = "TCCollectionData";
        }

        /// <summary>
        /// NaN for missing or non-numeric text. The TC user-calibration group averages this across
        /// its probe readings, so one bad entry makes that average NaN.
        /// </summary>
        [JsonIgnore]
        public double DCoolEndTemperatureData
        {
            get
            {
                if (double.TryParse(CoolEndTemperatureData, out double d_value))
                {
                    return d_value;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        private string _CoolEndTemperatureData;
        /// <summary>
        /// 冷端温度数据(string)
        /// </summary>
        public string CoolEndTemperatureData
        {
            get
            {
                return _CoolEndTemperatureData;
            }
            set
            {
                SetPropertyValue(ref _CoolEndTemperatureData, value, () => CoolEndTemperatureData);
            }
        }

        /// <summary>
        /// Excluded from JSON like Unit, so only the cold-end reading text is kept.
        /// </summary>
        private Unit _CoolEndTemperatureUnit;
        /// <summary>
        /// 冷端温度数据单位
        /// </summary>
        [JsonIgnore]
        public Unit CoolEndTemperatureUnit
        {
            get
            {
                return _CoolEndTemperatureUnit;
            }
            set
            {
                SetPropertyValue(ref _CoolEndTemperatureUnit, value, () => CoolEndTemperatureUnit);
            }
        }
    }

    /// <summary>
    /// RTD校准用数据对象
    /// </summary>
    [CollectionData("RTDCollectionData")]
    public class RTDCollectionData : TemperatureSensorCollectionData
    {
        public RTDCollectionData()
        {
            CollectionDataID = "RTDCollectionData";
        }
    }

    /// <summary>
    /// 玻璃管液体温度计校准数据对象
    /// </summary>
    [CollectionData("ThermometerCollectionData")]
    public class ThermometerCollectionData : CollectionDataBase
    {
        public ThermometerCollectionData()
        {
            CollectionDataID = "ThermometerCollectionData";
        }
    }

    /// <summary>
    /// CollectionDataBase类json转换,type为CollectionDataID属性
    /// </summary>
    public class CollectionDataBaseJsonConverter : CommonJsonConverter<CollectionDataBase, string, CollectionDataAttribute>
    {
        /// <summary>
        /// json类型名称 => CollectionDataID
        /// </summary>
        protected override string TypeName
        {
            get
            {
                // nameof keeps this in step with the property if it is renamed. The value handed
                // to the converter is "CollectionDataID".
                return nameof(CollectionDataBase.CollectionDataID);
            }
        }
    }

    /// <summary>
    /// Attribute
    /// DeserializeType比OnDeserial中的jobj取值优先级低
    /// </summary>
    public class CollectionDataAttribute : System.Attribute, ITypeLocator<string>
    {
        /// <summary>
        /// 类型名
        /// </summary>
        public string Type { get; set; }

        public CollectionDataAttribute(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Exact, case-sensitive comparison: "TCCollectionData" matches and "tccollectiondata" does
        /// not. A null Type matches only a null argument.
        /// </summary>
        public bool IsEqualType(string type)
        {
            return (Type == type);
        }
    }
}
