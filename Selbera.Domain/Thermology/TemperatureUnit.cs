/*
 * Defines Celsius, Kelvin and Fahrenheit relative to Celsius through ratio and offset, and exposes
 * the shared temperature collection.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// Temperature units; the base unit of the collection is the degree Celsius.
    /// </summary>
    [Serializable]
    public class TemperatureUnit : Unit
    {
        public static readonly TemperatureUnit C = new TemperatureUnit(1, "Celsius", "℃", 1, 0, "C", "°C", "degC");
        /// <summary>
        /// Ratio 1 and offset -273.15 map 273.15 K to 0 ℃.
        /// </summary>
        public static readonly TemperatureUnit K = new TemperatureUnit(2, "Kelvin", "K", 1, -273.15);
        /// <summary>
        /// Ratio 1/1.8 and offset -32/1.8 give (x - 32) / 1.8 ℃, so 212 ℉ is 100 ℃.
        /// </summary>
        public static readonly TemperatureUnit F = new TemperatureUnit(3, "Fahrenheit", "℉", 1 / 1.8, -32 / 1.8, "F", "°F", "degF");

        public static TemperatureUnitCollection Collection { get { return TemperatureUnitCollection.Units; } }

        private TemperatureUnit(int id, string name, string symbol, double ratio, double offset, params string[] aliases)
            : base(id, name, symbol, ratio, offset, aliases)
        {
        }
    }
}
