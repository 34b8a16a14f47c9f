/*
 * Abstract base for temperature sensors that pair an electrical signal range (EMin to EMax) with a
 * temperature range (TMin to TMax); subclasses supply the conversions in both directions. Identity
 * rests on Name alone: Equals, GetHashCode and both operators compare it case-insensitively, so
 * renaming a sensor changes its equality and hash. The operators also require matching runtime
 * types, which Equals does not.
 */
using System;

namespace Selbera.Domain.Formulae.Temperature
{
    /// <summary>
    /// For easy expression it's better to say,
    /// data signal as electrical.
    /// </summary>
    public abstract class TemperatureSensor:ITemperatureSensor
    {
        #region Constructor

        public TemperatureSensor(string id, string sn, string name, string officalName, double eMin, double eMax, int electricalUnitId, double tMin, double tMax, int temperatureUnitId, bool isConvertible)
        {
            Id = id;
            Sn = sn;
            Name = name;
            OfficalName = officalName;
            EMin = eMin;
            EMax = eMax;
            TMin = tMin;
            TMax = tMax;
            ElectricalUnitId = electricalUnitId;
            TemperatureUnitId = temperatureUnitId;
            IsTemperatureConvertible = isConvertible;
        }

        /// <summary>
        /// Id and Sn both become empty strings here.
        /// </summary>
        public TemperatureSensor(string name, string officalName, double eMin, double eMax, int electricalUnitId, double tMin, double tMax, int temperatureUnitId, bool isConvertible)
            : this(string.Empty, string.Empty, name, officalName, eMin, eMax, electricalUnitId, tMin, tMax, temperatureUnitId, isConvertible)
        { }

        /// <summary>
        /// Id and Sn keep their empty-string defaults, while Name and OfficalName stay null until a
        /// subclass sets them.
        /// </summary>
        protected TemperatureSensor() { }
        #endregion

        #region Method
        public abstract double ConvertToTemperature(double elecParam);

        public abstract double ConvertToTemperature(params double[] value);

        public abstract double ConvertToElectrical(double celsius);

        public abstract double ConvertToElectrical(params double[] value);

        public override string ToString()
        {
            // A null Name yields an empty string rather than null.
            return string.IsNullOrEmpty(Name) ? string.Empty : Name;
        }

        public override bool Equals(object obj)
        {
            TemperatureSensor val = obj as TemperatureSensor;

            if (obj == this)
                return true;

            if (val != null)
                return string.Equals(val.Name, this.Name, StringComparison.OrdinalIgnoreCase);

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same comparer as Equals so equal names give equal hashes; a null Name
            // hashes to 0.
            return Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        public void ChangeSensorName(string newName)
        {
            // Name drives Equals and GetHashCode, so a sensor renamed while held in a hash-based
            // collection gets a different hash.
            this.Name = newName;
        }

        #endregion

        #region Property
        private string _Id = string.Empty;
        public string Id
        {
            get { return _Id; }
            protected set { _Id = value; }
        }

        public string Name { get; protected set; }

        public string OfficalName { get; protected set; }

        private string _Sn = string.Empty;

        public string Sn
        {
            get { return _Sn; }
            protected set { _Sn = value; }
        }

        public virtual double EMin { get; protected set; }

        public virtual double EMax { get; protected set; }

        public double TMin { get; protected set; }

        public double TMax { get; protected set; }

        public int ElectricalUnitId { get; protected set; }

        public int TemperatureUnitId { get; protected set; }

        public bool IsTemperatureConvertible { get; protected set; }

        public object BindingSensorInfo { get; set; }
        #endregion

        #region Operator
        public static bool operator ==(TemperatureSensor sensor1, TemperatureSensor sensor2)
        {
            // When either side is null, the result is true only if both are null.
            if (object.Equals(sensor1, null) || object.Equals(sensor2, null))
                return object.Equals(sensor1, sensor2);

            // Sensors of different runtime types are never ==, even with the same name, although
            // Equals would return true for them.
            if (sensor1.GetType() == sensor2.GetType())
                return sensor1.Equals(sensor2);
            return false;
        }

        public static bool operator !=(TemperatureSensor sensor1, TemperatureSensor sensor2)
        {
            // Mirrors operator == so that != is always its exact negation.
            if (object.Equals(sensor1, null) || object.Equals(sensor2, null))
                return !object.Equals(sensor1, sensor2);

            if (sensor1.GetType() == sensor2.GetType())
                return !sensor1.Equals(sensor2);
            return true;
        }
        #endregion
    }
}
