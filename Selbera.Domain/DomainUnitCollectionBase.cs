/*
 * Holds the units passed to the protected constructor, in that order, and exposes them by index,
 * membership test, Id lookup and enumeration. The static All list gathers the temperature,
 * resistance and voltage collections. Unit.Parse searches them in that order, and Unit.Collection
 * uses them to find a unit's collection.
 */
using System;
using System.Collections;

namespace Selbera.Domain
{
    /// <summary>
    /// The units of one physical domain; units of one collection convert into each other.
    /// </summary>
    [Serializable]
    public abstract class DomainUnitCollectionBase : IEnumerable<Unit>
    {
        private readonly List<Unit> _units = new List<Unit>();

        internal static IEnumerable<DomainUnitCollectionBase> All
        {
            get
            {
                return new DomainUnitCollectionBase[] { Thermology.TemperatureUnitCollection.Units, Electricity.ResistanceUnit.Collection, Electricity.VoltageUnit.Collection };
            }
        }

        protected DomainUnitCollectionBase(params Unit[] units)
        {
            _units.AddRange(units);
        }

        public Unit this[int index] { get { return _units[index]; } }

        public int Count { get { return _units.Count; } }

        public bool Contains(Unit unit)
        {
            // The cast to object skips Unit's == operator. List.Contains then uses Unit.Equals,
            // which compares only Id, so Ids must stay distinct across all collections.
            return (object)unit != null && _units.Contains(unit);
        }

        public Unit GetUnitById(int id)
        {
            return _units.FirstOrDefault(u => u.Id == id) ?? Unit.unknown;
        }

        public IEnumerator<Unit> GetEnumerator()
        {
            return _units.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
