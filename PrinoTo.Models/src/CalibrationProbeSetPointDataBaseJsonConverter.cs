/*
 * Sets up CommonJsonConverter for set-point data with a string type key, read from the property
 * named by TypeName. It also defines the attribute whose Type string marks which subclass belongs
 * to a given key.
 */
using System;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
    public class CalibrationProbeSetPointDataBaseJsonConverter :
        CommonJsonConverter<CalibrationProbeSetPointDataBase, string, CalibrationProbeSetPointDataAttribute>
    {
        protected override string TypeName
        {
            get { return "CalibrationProbeSetPointDataID"; }
        }
    }

    public class CalibrationProbeSetPointDataAttribute : Attribute, ITypeLocator<string>
    {
        public string Type { get; set; }

        public CalibrationProbeSetPointDataAttribute(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Plain string equality, so it is case-sensitive, and a null Type matches only a null key.
        /// </summary>
        public bool IsEqualType(string type)
        {
            return Type == type;
        }
    }
}
