/*
 * Defines the volt and millivolt as fixed instances and wraps them in a private collection exposed
 * as Collection; ratio 0.001 means 1500 mV is 1.5 V.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// Voltage units; the base unit of the collection is the volt.
    /// </summary>
    [Serializable]
    public class VoltageUnit : Unit
    {
        public static readonly VoltageUnit V = new VoltageUnit(2001, "V", "V", 1);
        public static readonly VoltageUnit mV = new VoltageUnit(2002, "mV", "mV", 0.001);

        /// <summary>
        /// Must follow V and mV, since static fields initialize in text order.
        /// </summary>
        public static readonly DomainUnitCollectionBase Collection = new VoltageUnitCollection();

        private VoltageUnit(int id, string name, string symbol, double ratio)
            : base(id, name, symbol, ratio, 0)
        {
        }

        private class VoltageUnitCollection : DomainUnitCollectionBase
        {
            public VoltageUnitCollection() : base(V, mV) { }
        }
    }
}
