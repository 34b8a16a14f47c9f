using Obdalio.Business.Config;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    public enum FilterType
    {
        FirstOrder,
        FirstOrderFilter = FirstOrder,
        /// <summary>First order, but a jump larger than MaxDelta is followed at once.</summary>
        QuickFollow,
        /// <summary>The shown value holds until the reading moves more than MaxDelta.</summary>
        QuickFollowOnly,
        /// <summary>Mean of the readings of the last FilterTimeSeconds.</summary>
        TimeBased,
    }

    public enum StabilityType
    {
        /// <summary>Stable when the reading stays within StabilityValue for StabilityTimeSeconds.</summary>
        StabilityValue,
        /// <summary>The same test, as set up for a set point.</summary>
        Setup,
    }

    /// <summary>One step of a functional item's reading pipeline; Unit is the unit it last worked in.</summary>
    public abstract class ProcessFunction
    {
        public Unit Unit { get; internal set; } = Unit.Empty;

        internal double Apply(double value, Unit unit, DateTime time)
        {
            if (!ReferenceEquals(Unit, unit))
            {
                Unit = unit;
                Reset();
            }
            return double.IsNaN(value) ? value : OnProcess(value, time);
        }

        protected abstract double OnProcess(double value, DateTime time);

        public virtual void Reset()
        {
        }

        /// <summary>A difference (not a level) from one unit to another: offsets cancel out.</summary>
        protected static double ConvertDelta(double delta, Unit from, Unit to)
        {
            if (from == null || to == null || from == Unit.Empty || to == Unit.Empty || from.Id == to.Id)
                return delta;
            return Units.Convert(delta, from, to) - Units.Convert(0, from, to);
        }
    }

    public class HeightCorrection : ProcessFunction
    {
        internal HeightCorrectionConfig Config { get; set; } = new HeightCorrectionConfig();
        private double _Correction;

        /// <summary>
        /// The head of the medium between reference and device: -ρ·g·h, in Unit (pressure units
        /// only; 0 while disabled).
        /// </summary>
        public double GetCorrectionValue()
        {
            return _Correction;
        }

        /// <summary>
        /// The head ρ·g·h in kPa (metric inputs: kg/m³, m/s², cm). For a gas (isGas) the density given is
        /// at 101.325 kPa absolute and 20 °C and is scaled to the absolute pressure and temperature_C
        /// (pressure_kPa is gauge for G, so atm_kPa is added). isSI false takes the inputs as imperial.
        /// </summary>
        public static double CalculateHeightCorrection(bool isGas, ZALVOTRA.Common.NngPressureType pType, double pressure_kPa, double density, double gravity, double height, double temperature_C, double atm_kPa, bool isSI)
        {
            if (!isSI)
            {
                density = UnitsConverter.ToDensity(density, UnitsType.Imperial, UnitsType.Metric);
                gravity = UnitsConverter.ToGravity(gravity, UnitsType.Imperial, UnitsType.Metric);
                height = UnitsConverter.ToHeight(height, UnitsType.Imperial, UnitsType.Metric);
            }
            if (isGas)
            {
                var absolute = pressure_kPa + (pType == ZALVOTRA.Common.NngPressureType.A ? 0 : atm_kPa);
                density *= absolute / 101.325 * 293.15 / (temperature_C + 273.15);
            }
            return density * gravity * height / 100000;
        }

        protected override double OnProcess(double value, DateTime time)
        {
            _Correction = 0;
            if (Config.Enable && Unit is PressureUnit pu)
            {
                var kPa = CalculateHeightCorrection(false, ZALVOTRA.Common.NngPressureType.G, PressureUnit.ConverttoKPa(value, pu),
                    Config.Density, Config.Gravity, Config.Height,
                    Config.TemperatureValue, Pressure.AtmosphericPressure.Value_kPa, Config.UnitsType == UnitsType.Metric);
                _Correction = -PressureUnit.ConvertFromKPa(kPa, pu);
            }
            return value + _Correction;
        }
    }

    public class Filter : ProcessFunction
    {
        internal FilterConfig Config { get; set; } = new FilterConfig();
        /// <summary>The reading the filter works on (before filtering).</summary>
        public TVar TargetVar { get; } = new TVar(Unit.Empty);
        private double _Output = double.NaN;
        private double _DeltaReference;
        private readonly Queue<(DateTime time, double value)> _Window = new Queue<(DateTime, double)>();

        /// <summary>
        /// With a reference above 0 the first-order factor grows with the gap: a gap of n references
        /// takes n times the factor (at most all of it), so large steps settle quickly.
        /// </summary>
        public void SetVariableFactorFirstOrderDeltaReference(double reference)
        {
            _DeltaReference = reference;
        }

        public override void Reset()
        {
            _Output = double.NaN;
            _Window.Clear();
        }

        protected override double OnProcess(double value, DateTime time)
        {
            TargetVar.Unit = Unit;
            TargetVar.Value = value;
            if (!Config.Enable || double.IsNaN(_Output))
            {
                _Window.Clear();
                _Window.Enqueue((time, value));
                return _Output = value;
            }
            var gap = value - _Output;
            var maxDelta = ConvertDelta(Config.MaxDelta, Config.MaxDeltaUnit, Unit);
            switch (Config.FilterType)
            {
                case FilterType.QuickFollowOnly:
                    if (Math.Abs(gap) > maxDelta) _Output = value;
                    break;
                case FilterType.TimeBased:
                    _Window.Enqueue((time, value));
                    while (_Window.Count > 1 && (time - _Window.Peek().time).TotalSeconds > Config.FilterTimeSeconds)
                        _Window.Dequeue();
                    _Output = _Window.Average(o => o.value);
                    break;
                case FilterType.QuickFollow when maxDelta > 0 && Math.Abs(gap) > maxDelta:
                    _Output = value;
                    break;
                default:
                    var k = Math.Max(0, Math.Min(1, Config.FirstOrderFilterFactor));
                    if (_DeltaReference > 0)
                        k = Math.Min(1, k * Math.Max(1, Math.Abs(gap) / _DeltaReference));
                    _Output += k * gap;
                    break;
            }
            return _Output;
        }
    }

    public class Tare : ProcessFunction
    {
        internal TareConfig Config { get; set; } = new TareConfig();

        /// <summary>The tare taken off the reading, in Unit (0 while disabled).</summary>
        public double TareValue => Config.Enable ? (Config.Unit == null || Config.Unit == Unit.Empty ? Config.TareValue : ConvertDelta(Config.TareValue, Config.Unit, Unit)) : 0;

        protected override double OnProcess(double value, DateTime time) => value - TareValue;
    }

    public class Stability : ProcessFunction
    {
        internal StabilityConfig Config { get; set; } = new StabilityConfig();
        internal TRange Range { get; set; }
        private readonly Queue<(DateTime time, double value)> _History = new Queue<(DateTime, double)>();
        public bool IsStabled { get; private set; }

        public override void Reset()
        {
            _History.Clear();
            IsStabled = false;
        }

        /// <summary>The allowed spread in Unit.</summary>
        public double Threshold
        {
            get
            {
                if (Config.IsStabilityValueInPercent)
                {
                    var span = Range == null ? 0 : ConvertDelta(Math.Abs(Range.Span), Range.Unit, Unit);
                    return span * Config.StabilityValueInPercent / 100;
                }
                return Config.StabilityUnit == null ? Config.StabilityValue : ConvertDelta(Config.StabilityValue, Config.StabilityUnit, Unit);
            }
        }

        /// <summary>
        /// Stable once readings cover the whole StabilityTimeSeconds window and all of them lie
        /// within Threshold of each other. The oldest reading kept is the last one at least a
        /// window old, so once covered the window stays covered.
        /// </summary>
        protected override double OnProcess(double value, DateTime time)
        {
            if (!Config.Enable)
            {
                Reset();
                return value;
            }
            _History.Enqueue((time, value));
            while (_History.Count > 1 && (time - _History.ElementAt(1).time).TotalSeconds >= Config.StabilityTimeSeconds)
                _History.Dequeue();
            var covered = (time - _History.Peek().time).TotalSeconds >= Config.StabilityTimeSeconds;
            IsStabled = covered && _History.Max(o => o.value) - _History.Min(o => o.value) <= Threshold;
            return value;
        }
    }

    public class Statistics : ProcessFunction
    {
        private readonly ProcessFunctionManager _Manager;
        private double _Sum;
        private long _Count;
        private (DateTime time, double value)? _RateBase;
        private (DateTime time, double value)? _Last;

        internal Statistics(ProcessFunctionManager manager)
        {
            _Manager = manager;
            Reset();
        }

        public double MaxValue { get; private set; }
        public double MinValue { get; private set; }
        public double Average => _Count == 0 ? double.NaN : _Sum / _Count;
        /// <summary>Change per second over about the last second.</summary>
        public double ChangeRate { get; private set; }
        /// <summary>The tare in force, in Unit.</summary>
        public double TareValue => _Manager.GetProcessFunction<Tare>()?.TareValue ?? 0;

        public override void Reset()
        {
            MaxValue = double.NaN;
            MinValue = double.NaN;
            ChangeRate = 0;
            _Sum = 0;
            _Count = 0;
            _RateBase = null;
            _Last = null;
        }

        protected override double OnProcess(double value, DateTime time)
        {
            MaxValue = double.IsNaN(MaxValue) ? value : Math.Max(MaxValue, value);
            MinValue = double.IsNaN(MinValue) ? value : Math.Min(MinValue, value);
            _Sum += value;
            _Count++;
            if (_RateBase == null)
                _RateBase = (time, value);
            else
            {
                var dt = (time - _RateBase.Value.time).TotalSeconds;
                if (dt > 0)
                    ChangeRate = (value - _RateBase.Value.value) / dt;
                // the base moves on once it is a second old, so the rate covers about the last second
                if (dt >= 1 && _Last != null)
                    _RateBase = _Last;
            }
            _Last = (time, value);
            return value;
        }
    }
}
