/*
 * Defines units for pressure, temperature, humidity and change rate, each converting to and from
 * its quantity's base unit through ToBase and FromBase. Every concrete unit registers itself by Id
 * in a shared dictionary, which GetUnitById reads and Units.Convert relies on only for the unit
 * objects it is handed. Pressure units also keep an ordered list, guarded by a lock, that custom
 * units can join and leave at run time. Temperature, humidity and rate units register in their
 * constructors, while built-in pressure units register through a private factory.
 */
using System.Collections.Concurrent;

namespace Obdalio.Core
{
    /// <summary>
    /// A unit of one quantity. Values convert through the quantity's base unit (kPa, °C, %RH, 1/s).
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(UnitJsonConverter))]
    public class Unit
    {
        /// <summary>
        /// Id is the registry key and the only test of sameness in Units.Convert, so two units
        /// sharing an Id are treated as one even across quantities.
        /// </summary>
        public int Id { get; protected set; }
        public string Name { get; protected set; }
        public string CommunicationName { get; protected set; }

        /// <summary>
        /// The base constructor does not register, so Empty is not in the registry.
        /// </summary>
        public static readonly Unit Empty = new Unit(0, string.Empty);

        public Unit(int id, string name, string communicationName = null)
        {
            Id = id;
            Name = name;
            // With no communication name given, the display name doubles as it.
            CommunicationName = communicationName ?? name;
        }

        /// <summary>Value in this unit to the quantity's base unit.</summary>
        public virtual double ToBase(double value) => value;

        /// <summary>Value in the base unit to this unit.</summary>
        public virtual double FromBase(double value) => value;

        public static double Convert(double value, Unit from, Unit to) => Units.Convert(value, from, to);

        /// <summary>
        /// The conversion runs in double and only the result is narrowed to float.
        /// </summary>
        public static float Convert(float value, Unit from, Unit to) => (float)Units.Convert(value, from, to);

        /// <summary>value in this unit to the unit to; false (result NaN) when they do not convert.</summary>
        public bool Convert(double value, Unit to, out double result)
        {
            // ArgumentNullException derives from ArgumentException, so a null target also lands in
            // the catch and returns false.
            try
            {
                result = Units.Convert(value, this, to);
                return true;
            }
            catch (ArgumentException)
            {
                result = double.NaN;
                return false;
            }
        }

        public override string ToString() => Name;
    }

    public static class Units
    {
        // Kept in a class of its own: the unit classes register while Units is still being
        // initialized (Mono runs them before Units' own field initializers).
        private static class Registry
        {
            internal static readonly ConcurrentDictionary<int, Unit> Items = new ConcurrentDictionary<int, Unit>();
        }

        /// <summary>
        /// Registering an Id that is already present overwrites it, so the last unit registered
        /// under an Id is the one looked up.
        /// </summary>
        internal static void Register(Unit unit) => Registry.Items[unit.Id] = unit;

        internal static void Unregister(Unit unit) => Registry.Items.TryRemove(unit.Id, out _);

        static Units()
        {
            // Touch every quantity so its units are registered before the first look-up.
            _ = PressureUnit.kPa;
            _ = TemperatureUnit.C;
            _ = HumidityUnit.RH;
            _ = RateUnit._1_s;
        }

        public static Unit GetUnitById(int id)
        {
            // TryGetValue leaves unit null when the Id is absent, so callers get null rather than
            // an exception.
            Registry.Items.TryGetValue(id, out var unit);
            return unit;
        }

        /// <summary>
        /// Converts between units of one quantity; NaN stays NaN.
        /// </summary>
        public static double Convert(double value, Unit from, Unit to)
        {
            if (from == null || to == null)
                throw new ArgumentNullException(from == null ? nameof(from) : nameof(to));
            // Same Id returns the value untouched without checking types or calling ToBase, so NaN
            // passes through here as well as through the arithmetic below.
            if (ReferenceEquals(from, to) || from.Id == to.Id)
                return value;
            // Any two PressureUnit instances may convert even if one is a subclass; other pairs
            // must have exactly the same runtime type.
            if (from.GetType() != to.GetType() && !(from is PressureUnit && to is PressureUnit))
                throw new ArgumentException($"Cannot convert {from.Name} to {to.Name}");
            // For example 1 bar to psi: ToBase gives 1 × 100 = 100 kPa, and FromBase gives 100 /
            // 6.894757 ≈ 14.5038 psi.
            return to.FromBase(from.ToBase(value));
        }
    }

    public class PressureUnit : Unit
    {
        /// <summary>kPa per one of this unit.</summary>
        public double Factor_kPa { get; }
        public bool IsCustomized { get; set; }

        /// <summary>
        /// These two fields must stay above the built-in unit fields: static initializers run in
        /// text order and Add uses _Collection, which would still be null otherwise.
        /// </summary>
        private static readonly List<PressureUnit> _Collection = new List<PressureUnit>();
        private static readonly object _Lock = new object();

        public static PressureUnit[] Collection
        {
            // A copy is returned under the lock, so callers can enumerate it while custom units
            // are being added or removed.
            get { lock (_Lock) return _Collection.ToArray(); }
        }

        public PressureUnit(int id, string name, double factor_kPa, string communicationName = null) : base(id, name, communicationName)
        {
            Factor_kPa = factor_kPa;
        }

        /// <summary>A unit defined as factor × refUnit.</summary>
        public PressureUnit(int id, string name, PressureUnit refUnit, double factor) : this(id, name, refUnit.Factor_kPa * factor)
        {
        }

        /// <summary>
        /// For example 760 torr gives 760 × 101.325 / 760 = 101.325 kPa, the same as 1 atm.
        /// </summary>
        public override double ToBase(double value) => value * Factor_kPa;
        public override double FromBase(double value) => value / Factor_kPa;

        private static PressureUnit Add(int id, string name, double factor_kPa, string communicationName = null)
        {
            var unit = new PressureUnit(id, name, factor_kPa, communicationName);
            _Collection.Add(unit);
            Units.Register(unit);
            return unit;
        }

        private const double Hg0 = 13.5951 * 9.80665 / 1000;   // kPa per mm of Hg at 0 °C
        private const double H2O4 = 0.999972 * 9.80665;         // kPa per m of H2O at 4 °C
        private const double H2O20 = 0.998207 * 9.80665;        // kPa per m of H2O at 20 °C

        public static readonly PressureUnit Pa = Add(1130, "Pa", 0.001);
        public static readonly PressureUnit GPa = Add(1131, "GPa", 1e6);
        public static readonly PressureUnit MPa = Add(1132, "MPa", 1000);
        public static readonly PressureUnit kPa = Add(1133, "kPa", 1);
        public static readonly PressureUnit hPa = Add(1136, "hPa", 0.1);
        public static readonly PressureUnit bar = Add(1137, "bar", 100);
        public static readonly PressureUnit mbar = Add(1138, "mbar", 0.1);
        public static readonly PressureUnit torr = Add(1139, "torr", 101.325 / 760);
        public static readonly PressureUnit atm = Add(1140, "atm", 101.325);
        public static readonly PressureUnit psi = Add(1141, "psi", 6.894757293168361);
        public static readonly PressureUnit kgf_cm2 = Add(1145, "kgf/cm2", 98.0665, "kgf_cm2");
        public static readonly PressureUnit inH2O_4 = Add(1147, "inH2O@4°C", H2O4 * 0.0254, "inH2O_4");
        public static readonly PressureUnit inH2O_20 = Add(1148, "inH2O@20°C", H2O20 * 0.0254, "inH2O_20");
        public static readonly PressureUnit mmH2O_4 = Add(1150, "mmH2O@4°C", H2O4 * 0.001, "mmH2O_4");
        public static readonly PressureUnit mmH2O_20 = Add(1151, "mmH2O@20°C", H2O20 * 0.001, "mmH2O_20");
        public static readonly PressureUnit ftH2O_4 = Add(1153, "ftH2O@4°C", H2O4 * 0.3048, "ftH2O_4");
        public static readonly PressureUnit inHg = Add(1156, "inHg@0°C", Hg0 * 25.4, "inHg");
        public static readonly PressureUnit mmHg = Add(1158, "mmHg@0°C", Hg0, "mmHg");
        public static readonly PressureUnit mH2O_4 = Add(2008, "mH2O@4°C", H2O4, "mH2O_4");

        /// <summary>The built-in units; customized ones are left out when withCustomized is false.</summary>
        public static PressureUnit[] GetDefaultUnits(bool withCustomized)
        {
            // IsCustomized is set by RegisterCustomUnits, so only units added through it are
            // filtered out here.
            return Collection.Where(o => withCustomized || !o.IsCustomized).ToArray();
        }

        public static void RegisterCustomUnits(PressureUnit[] units)
        {
            lock (_Lock)
            {
                foreach (var unit in units)
                {
                    // The flag is set on the caller's object itself, which is the one stored in
                    // both the list and the registry.
                    unit.IsCustomized = true;
                    // A unit with an Id already in the list replaces the earlier entry, built-in
                    // or custom, keeping the list free of duplicate Ids.
                    _Collection.RemoveAll(o => o.Id == unit.Id);
                    _Collection.Add(unit);
                    Units.Register(unit);
                }
            }
        }

        public static void RemoveCustomUnits()
        {
            lock (_Lock)
            {
                // ToList takes a snapshot first, since removing from _Collection while enumerating
                // it directly would throw.
                foreach (var unit in _Collection.Where(o => o.IsCustomized).ToList())
                {
                    _Collection.Remove(unit);
                    Units.Unregister(unit);
                }
            }
        }

        /// <summary>
        /// Goes through Units.Convert, so a null unit throws ArgumentNullException.
        /// </summary>
        public static double ConverttoKPa(double value, PressureUnit unit) => Units.Convert(value, unit, kPa);

        public static double ConvertFromKPa(double value_kPa, PressureUnit unit) => Units.Convert(value_kPa, kPa, unit);
    }

    /// <summary>
    /// A user pressure unit as the configuration stores it: Factor of this unit equal RefFactor of RefUnit.
    /// </summary>
    public class CustomPressureUnit
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public Unit RefUnit { get; set; }
        public double Factor { get; set; }
        public double RefFactor { get; set; }

        public CustomPressureUnit()
        {
        }

        public CustomPressureUnit(short id, string name, PressureUnit refUnit, double factor, double refFactor)
        {
            Id = id;
            Name = name;
            RefUnit = refUnit;
            Factor = factor;
            RefFactor = refFactor;
        }
    }

    public class TemperatureUnit : Unit
    {
        /// <summary>
        /// The unit is linear in °C: scale is °C per unit step and offset is the °C value at zero.
        /// </summary>
        private readonly double _Scale;
        private readonly double _Offset;

        /// <summary>value_C = value * scale + offset</summary>
        public TemperatureUnit(int id, string name, double scale, double offset, string communicationName = null) : base(id, name, communicationName)
        {
            _Scale = scale;
            _Offset = offset;
            // Registering here means every TemperatureUnit made, not only the built-in ones,
            // enters the registry.
            Units.Register(this);
        }

        /// <summary>
        /// For °F, 212 × 5/9 − 32 × 5/9 = 100 °C; FromBase reverses it as (100 + 17.78) / 0.5556 =
        /// 212.
        /// </summary>
        public override double ToBase(double value) => value * _Scale + _Offset;
        public override double FromBase(double value) => (value - _Offset) / _Scale;

        public static readonly TemperatureUnit C = new TemperatureUnit(1001, "°C", 1, 0, "C");
        public static readonly TemperatureUnit K = new TemperatureUnit(1000, "K", 1, -273.15, "K");
        public static readonly TemperatureUnit F = new TemperatureUnit(1002, "°F", 5.0 / 9, -32 * 5.0 / 9, "F");

        /// <summary>
        /// Declared after C, K and F, since text-order initialization would otherwise fill the
        /// array with nulls.
        /// </summary>
        public static TemperatureUnit[] Collection { get; } = { C, F, K };

        public static double ConvertToCelsius(double value, TemperatureUnit unit) => Units.Convert(value, unit, C);

        public static float ConvertToCelsius(float value, TemperatureUnit unit) => (float)Units.Convert(value, unit, C);

        /// <summary>
        /// Parses "C", "°C", "F", "K" (any case, with or without the degree sign); anything else is °C.
        /// </summary>
        public static TemperatureUnit ParseName(string name)
        {
            // For example " °c" trims to "°c", loses the degree sign to "c" and upper-cases to
            // "C", which matches C's communication name; "k" becomes "K".
            var n = (name ?? string.Empty).Trim().TrimStart('°').ToUpperInvariant();
            return Collection.FirstOrDefault(o => o.CommunicationName == n) ?? C;
        }
    }

    public class HumidityUnit : Unit
    {
        public HumidityUnit(int id, string name, string communicationName = null) : base(id, name, communicationName)
        {
            Units.Register(this);
        }

        public static readonly HumidityUnit RH = new HumidityUnit(1342, "%RH", "RH");

        public static HumidityUnit[] Collection { get; } = { RH };

        /// <summary>Parses "%RH" or "RH"; anything else is %RH, the only humidity unit.</summary>
        public static HumidityUnit ParseName(string name)
        {
            // For example "%rh" becomes "RH", matching RH's communication name; an empty or null
            // name falls back to RH.
            var n = (name ?? string.Empty).Trim().TrimStart('%').ToUpperInvariant();
            return Collection.FirstOrDefault(o => o.CommunicationName == n) ?? RH;
        }
    }

    /// <summary>Change-rate units; the base is per second.</summary>
    public class RateUnit : Unit
    {
        /// <summary>
        /// Seconds in one period of the rate: 1 for /1s, 60 for /1min, 3600 for /1h.
        /// </summary>
        private readonly double _Seconds;

        public RateUnit(int id, string name, double seconds) : base(id, name)
        {
            _Seconds = seconds;
            Units.Register(this);
        }

        /// <summary>
        /// For example 120 /1min is 120 / 60 = 2 per second; FromBase to /1h gives 2 × 3600 = 7200.
        /// </summary>
        public override double ToBase(double value) => value / _Seconds;
        public override double FromBase(double value) => value * _Seconds;

        public static readonly RateUnit _1_s = new RateUnit(3001, "/1s", 1);
        public static readonly RateUnit _1_min = new RateUnit(3002, "/1min", 60);
        public static readonly RateUnit _1_h = new RateUnit(3003, "/1h", 3600);

        /// <summary>
        /// Declared after the three units for the same text-order reason as
        /// TemperatureUnit.Collection.
        /// </summary>
        public static RateUnit[] Collection { get; } = { _1_s, _1_min, _1_h };
    }
}
