/*
 * Single shared collection of the three temperature units, built once through the private
 * constructor and reached through Units.
 */
using System;

namespace Selbera.Domain.Thermology
{
    [Serializable]
    public class TemperatureUnitCollection : DomainUnitCollectionBase
    {
        public static readonly TemperatureUnitCollection Units = new TemperatureUnitCollection();

        private TemperatureUnitCollection() : base(TemperatureUnit.C, TemperatureUnit.K, TemperatureUnit.F)
        {
        }
    }
}
