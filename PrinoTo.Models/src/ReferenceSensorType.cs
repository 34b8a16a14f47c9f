/*
 * Defines a fixed set of four reference sensor kinds. Each kind has an ID, a display name and a
 * SensorType, and all four are built once by the static constructor and read through static
 * properties. Lookup by ID searches a fresh list of the four, and equality compares IDs only.
 */
namespace PrinoTo.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using PrinoTo.Configuration;

    public struct ReferenceSensorType
    {
        private static ReferenceSensorType _SPRT;
        private static ReferenceSensorType _CVD;
        private static ReferenceSensorType _STC;
        private static ReferenceSensorType _BTC;
        private string _ID;
        private string _TypeName;
        private SensorType _SensorType;

        static ReferenceSensorType()
        {
            _SPRT = new ReferenceSensorType("10001", "SPRT", SensorType.RTD);
            _CVD = new ReferenceSensorType("10002", "CVD", SensorType.RTD);
            _STC = new ReferenceSensorType("10003", "STC", SensorType.TC);
            _BTC = new ReferenceSensorType("10004", "BTC", SensorType.TC);
        }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public SensorType SensorType
        {
            get { return _SensorType; }
            set { _SensorType = value; }
        }

        /// <summary>
        /// As a struct, each read returns a copy, so setting ID or TypeName on the result leaves
        /// the stored instance unchanged.
        /// </summary>
        public static ReferenceSensorType SPRT
        {
            get { return _SPRT; }
        }

        public static ReferenceSensorType CVD
        {
            get { return _CVD; }
        }

        public static ReferenceSensorType STC
        {
            get { return _STC; }
        }

        public static ReferenceSensorType BTC
        {
            get { return _BTC; }
        }

        private ReferenceSensorType(string id, string deviceName, SensorType sensorType)
        {
            _ID = id;
            _TypeName = deviceName;
            _SensorType = sensorType;
        }

        public static List<ReferenceSensorType> GetAllConfigurableDevice()
        {
            // A new list is built on every call, so callers may change it without affecting later
            // calls.
            return new List<ReferenceSensorType>() { SPRT, CVD, STC, BTC };
        }

        public static ReferenceSensorType GetConfigurableDeviceByID(string ID)
        {
            // An unknown or null ID matches none of the four and yields the default struct, whose
            // ID and TypeName are null.
            return GetAllConfigurableDevice().FirstOrDefault(m => m.ID == ID);
        }

        public static bool operator ==(ReferenceSensorType p1, ReferenceSensorType p2)
        {
            // Only IDs are compared, so two values with the same ID but different names or sensor
            // types count as equal.
            return p1.ID == p2.ID;
        }

        public static bool operator !=(ReferenceSensorType p1, ReferenceSensorType p2)
        {
            return p1.ID != p2.ID;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A null or non-ReferenceSensorType argument makes the unboxing cast throw, and
                // the catch turns that into false.
                var p2 = (ReferenceSensorType)obj;
                return ID == p2.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns the display name, for example SPRT.
            return TypeName;
        }
    }
}
