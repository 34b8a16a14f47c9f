/*
 * Base type for calibration parameters: each subclass sets AlgoType and AlgoTypeID together in its
 * constructor and carries a CalParameterLocator number, and CalParameterJsonConverter is given
 * AlgoTypeID as its type property. Equality is built on GetHashCode, so subclasses that add values
 * extend GetHashCode to include them.
 */
using PrinoTo.Configuration;
using PrinoTo.Utils;
using Newtonsoft.Json;
using System;

namespace PrinoTo.Models
{
    [Newtonsoft.Json.JsonConverter(typeof(CalParameterJsonConverter))]
    public class CalibrationParameter : Entity
    {
        private int _AlgoTypeID;

        public int AlgoTypeID
        {
            get { return _AlgoTypeID; }
            set { SetPropertyValue(ref _AlgoTypeID, value, () => AlgoTypeID); }
        }

        private CalibrationAlgoType _AlgoType = CalibrationAlgoType.None;

        public CalibrationAlgoType AlgoType
        {
            get { return _AlgoType; }
            set { SetPropertyValue(ref _AlgoType, value, () => AlgoType); }
        }

        public override int GetHashCode()
        {
            // Uses only the algo type's text, so two instances of a subclass that adds no values,
            // such as two NoneCalibrationParameter objects, are equal.
            return AlgoType.ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type before comparing hash codes, so a base instance
            // never equals a subclass instance even with the same algo type.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            else
                return GetHashCode().Equals(obj.GetHashCode());
        }
    }
    public class CalParameterJsonConverter : CommonJsonConverter<CalibrationParameter, int, CalParameterLocatorAttribute>
    {
        /// <summary>
        /// Hands the converter the property name "AlgoTypeID" as its type key.
        /// </summary>
        protected override string TypeName => nameof(CalibrationParameter.AlgoTypeID);
    }

    public class CalParameterLocatorAttribute : Attribute, PrinoTo.Utils.ITypeLocator<int>
    {
        public CalParameterLocatorAttribute(int type)
        {
            AlgoType = type;
        }

        public int AlgoType { get; set; }

        /// <summary>
        /// Exact integer match, so a locator of -1 matches only -1.
        /// </summary>
        public bool IsEqualType(int type)
        {
            return type == AlgoType;
        }
    }
}
