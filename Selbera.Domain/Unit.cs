using System;

namespace Selbera.Domain
{
    /// <summary>
    /// A unit of measure. A value x in this unit is Ratio * x + Offset in the base unit of its collection.
    /// </summary>
    [Serializable]
    public class Unit : IEquatable<Unit>
    {
        public static readonly Unit unknown = new Unit(0, "unknown", string.Empty, 1, 0);
        public static Unit Empty { get { return unknown; } }

        public Unit(int id, string name, string symbol, double ratio, double offset, params string[] aliases)
        {
            Id = id;
            Name = name;
            Symbol = symbol;
            Ratio = ratio;
            Offset = offset;
            Aliases = aliases ?? new string[0];
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Symbol { get; private set; }
        public double Ratio { get; private set; }
        public double Offset { get; private set; }
        public string[] Aliases { get; private set; }
        /// <summary>
        /// The known collection holding a unit of this Id (also for units read back from JSON).
        /// </summary>
        internal DomainUnitCollectionBase Collection
        {
            get { return DomainUnitCollectionBase.All.FirstOrDefault(c => c.Contains(this)); }
        }

        /// <summary>
        /// The unit as text (its symbol).
        /// </summary>
        public string Value { get { return ToString(); } }

        public bool IsNamed(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            text = text.Trim();
            return string.Equals(text, Name, StringComparison.OrdinalIgnoreCase) || text == Symbol
                || Array.Exists(Aliases, a => string.Equals(a, text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Finds a unit of any known collection by its name, symbol or alias; unknown when none matches.
        /// </summary>
        public static Unit Parse(string text)
        {
            foreach (DomainUnitCollectionBase collection in DomainUnitCollectionBase.All)
            {
                foreach (Unit unit in collection)
                {
                    if (unit.IsNamed(text)) return unit;
                }
            }
            return unknown;
        }

        public bool Equals(Unit other)
        {
            return (object)other != null && other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Unit);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static bool operator ==(Unit u1, Unit u2)
        {
            if ((object)u1 == null) return (object)u2 == null;
            return u1.Equals(u2);
        }

        public static bool operator !=(Unit u1, Unit u2)
        {
            return !(u1 == u2);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Symbol) ? Name : Symbol;
        }
    }
}
