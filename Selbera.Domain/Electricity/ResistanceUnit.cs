/*
 * Defines the ohm and kilo-ohm as fixed instances and wraps them in a private collection exposed
 * as Collection; ratio 1000 means 2.5 kΩ is 2500 Ω.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// Resistance units; the base unit of the collection is the ohm.
    /// </summary>
    [Serializable]
    public class ResistanceUnit : Unit
    {
        public static readonly ResistanceUnit Ohm = new ResistanceUnit(1001, "Ohm", "Ω", 1, "ohm");
        public static readonly ResistanceUnit kOhm = new ResistanceUnit(1002, "kOhm", "kΩ", 1000, "kohm");

        /// <summary>
        /// Declared after Ohm and kOhm because static fields initialize in text order; placed
        /// earlier, the collection would receive null units.
        /// </summary>
        public static readonly DomainUnitCollectionBase Collection = new ResistanceUnitCollection();

        private ResistanceUnit(int id, string name, string symbol, double ratio, params string[] aliases)
            : base(id, name, symbol, ratio, 0, aliases)
        {
        }

        private class ResistanceUnitCollection : DomainUnitCollectionBase
        {
            public ResistanceUnitCollection() : base(Ohm, kOhm) { }
        }
    }
}
