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
        private static readonly List<DomainUnitCollectionBase> _all = new List<DomainUnitCollectionBase>();
        private readonly List<Unit> _units = new List<Unit>();

        internal static IEnumerable<DomainUnitCollectionBase> All
        {
            get
            {
                // Touching the known collections registers them.
                var t = Thermology.TemperatureUnitCollection.Units;
                var r = Electricity.ResistanceUnit.Collection;
                var v = Electricity.VoltageUnit.Collection;
                lock (_all) return _all.ToArray();
            }
        }

        protected DomainUnitCollectionBase(params Unit[] units)
        {
            _units.AddRange(units);
            lock (_all) _all.Add(this);
        }

        public Unit this[int index] { get { return _units[index]; } }

        public int Count { get { return _units.Count; } }

        public bool Contains(Unit unit)
        {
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
