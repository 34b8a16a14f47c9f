/*
 * Holds one fixed humidity and temperature reading, each with its unit and alarm flag. The
 * constructor also stores the humidity converted to RH and the temperature converted to Celsius.
 * Callers can therefore compare readings taken in different units without converting again.
 */
using System;
using System.Text;
using Obdalio.Core;

namespace Obdalio.Business.THModule
{
    /// <summary>
    /// Setters are private and only the constructors assign the fields, so the values are fixed
    /// once the struct is built.
    /// </summary>
    public struct HTMLiveData
    {
        public float HumidityValue
        {
            get { return this._HumidityValue; }
            private set { this._HumidityValue = value; }
        }
        public HumidityUnit HumidityUnit
        {
            get { return this._HumidityUnit; }
            private set { this._HumidityUnit = value; }
        }
        public bool HumidityAlarm
        {
            get { return this._HumidityAlarm; }
            private set { this._HumidityAlarm = value; }
        }
        public float HumidityValue_RH
        {
            get { return this._HumidityValue_RH; }
            private set { this._HumidityValue_RH = value; }
        }
        public float TemperatureValue
        {
            get { return this._TemperatureValue; }
            private set { this._TemperatureValue = value; }
        }
        public TemperatureUnit TemperatureUnit
        {
            get { return this._TemperatureUnit; }
            private set { this._TemperatureUnit = value; }
        }
        public bool TemperatureAlarm
        {
            get { return this._TemperatureAlarm; }
            private set { this._TemperatureAlarm = value; }
        }
        public float TemperatureValue_C
        {
            get { return this._TemperatureValue_C; }
            private set { this._TemperatureValue_C = value; }
        }
        private float _HumidityValue;
        private HumidityUnit _HumidityUnit;
        private bool _HumidityAlarm;
        private float _HumidityValue_RH;

        private float _TemperatureValue;
        private TemperatureUnit _TemperatureUnit;
        private bool _TemperatureAlarm;
        private float _TemperatureValue_C;

        /// <summary>
        /// Marks an unread sample: both values are NaN, in RH and Celsius, with no alarms.
        /// default(HTMLiveData) and array elements skip this constructor and get zeros, the default
        /// enum units and false instead.
        /// </summary>
        public HTMLiveData() : this(float.NaN, HumidityUnit.RH, false, float.NaN, TemperatureUnit.C, false)
        { }

        public HTMLiveData(float humidityValue, HumidityUnit hUnit, bool humidityAlarm, float temperatureValue, TemperatureUnit tUnit, bool temperatureAlarm)
        {
            this._HumidityValue = humidityValue;
            this._HumidityUnit = hUnit;
            this._HumidityAlarm = humidityAlarm;
            // The converted copies are computed only here, so they always match the value and unit
            // they came from.
            this._HumidityValue_RH = Unit.Convert(humidityValue, hUnit, HumidityUnit.RH);
            this._TemperatureValue = temperatureValue;
            this._TemperatureUnit = tUnit;
            this._TemperatureAlarm = temperatureAlarm;
            this._TemperatureValue_C = TemperatureUnit.ConvertToCelsius(temperatureValue, tUnit);
        }
    }
}
