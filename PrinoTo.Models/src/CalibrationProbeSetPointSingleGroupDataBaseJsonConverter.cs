/*
 * Sets up CommonJsonConverter for single-group data with a string type key, read from the property
 * named by TypeName. It also defines the attribute that tags each subclass with its key.
 */
using System;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
    public class CalibrationProbeSetPointSingleGroupDataBaseJsonConverter :
        CommonJsonConverter<CalibrationProbeSetPointSingleGroupDataBase, string,
            CalibrationProbeSetPointSingleGroupDataAttribute>
    {
        protected override string TypeName
        {
            get { return "CalibrationProbeSetPointSingleGroupDataID"; }
        }
    }

    public class CalibrationProbeSetPointSingleGroupDataAttribute : Attribute, ITypeLocator<string>
    {
        public string Type { get; set; }

        public CalibrationProbeSetPointSingleGroupDataAttribute(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Case-sensitive string equality between the attribute's Type and the key read from JSON.
        /// A null Type matches only a null key.
        /// </summary>
        public bool IsEqualType(string type)
        {
            return Type == type;
        }
    }
}
