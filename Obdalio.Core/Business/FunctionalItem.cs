using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business
{
    public interface IFunctionalItem
    {
        Guid Guid { get; }
        BaseChannel Channel { get; }
        TRange Range { get; }
        string RangeText { get; }
        string RangeTextWithoutUnit { get; }
        double LRV { get; }
        double URV { get; }
        int Digits { get; }
        int Decimals { get; }
        ProcessVariableManager VarMgr { get; }
        ProcessFunctionManager FuncMgr { get; }
    }

    /// <summary>
    /// The variables of one functional item: PV the processed reading, TV the companion reading
    /// (temperature of a humidity item, humidity of a temperature item, the raw reading otherwise).
    /// </summary>
    public class ProcessVariables
    {
        public TVar PV { get; internal set; }
        public TVar TV { get; internal set; }
    }

    public class ProcessVariableManager
    {
        public ProcessVariables Ref { get; } = new ProcessVariables();
        private readonly Dictionary<string, TVar> _Vars = new Dictionary<string, TVar>();

        /// <summary>"PV", "TV", or a stage of the pipeline ("Filtered": after the filter, before the tare); null if unknown.</summary>
        public TVar this[string name]
        {
            get
            {
                if (name == "PV") return Ref.PV;
                if (name == "TV") return Ref.TV;
                _Vars.TryGetValue(name, out var v);
                return v;
            }
            internal set => _Vars[name] = value;
        }
    }

    /// <summary>
    /// A range of a channel with its reading pipeline: each raw sample is converted to the shown
    /// unit, run through the process functions (height correction, filter, tare, stability,
    /// statistics) and kept as VarMgr.Ref.PV.
    /// </summary>
    public abstract class BaseFunctionalItem : IFunctionalItem
    {
        public Guid Guid { get; }
        public BaseChannel Channel { get; }
        /// <summary>The range as shown (unit and resolution chosen by the user).</summary>
        public TRange Range { get; protected set; }
        /// <summary>The module's own range.</summary>
        public abstract TRange InnerRangeBase { get; }
        public string RangeText => Range.RangeText;
        public string RangeTextWithoutUnit => Range.RangeTextWithoutUnit;
        public double LRV => Range.LRV;
        public double URV => Range.URV;
        public int Digits => Range.Digits;
        public int Decimals => Range.Decimals;
        public ProcessVariableManager VarMgr { get; private set; } = new ProcessVariableManager();
        public ProcessFunctionManager FuncMgr { get; private set; }
        public Statistics Statistics => FuncMgr?.GetProcessFunction<Statistics>();
        public bool IsStabled { get; private set; }
        public bool IsOverRange { get; private set; }

        public event Action<BaseFunctionalItem, bool> OnStableStatusChanged;
        public event Action<BaseFunctionalItem, bool> OnOverRangeStatusChanged;

        protected BaseFunctionalItem(Guid guid, BaseChannel channel, TRange range)
        {
            Guid = guid;
            Channel = channel;
            Range = range;
            FuncMgr = new ProcessFunctionManager(this);
        }

        /// <summary>A fresh PV (and TV) in the shown range's unit and resolution.</summary>
        public virtual void InitializeProcessVariableManager()
        {
            var mgr = new ProcessVariableManager();
            mgr.Ref.PV = NewVar(Range.Unit);
            mgr.Ref.TV = new TVar(Unit.Empty);
            mgr["Filtered"] = NewVar(Range.Unit);
            VarMgr = mgr;
        }

        /// <summary>Builds the functions this kind of item runs, keeping the settings already given.</summary>
        public virtual void InitializeProcessFunctionManager()
        {
            FuncMgr = new ProcessFunctionManager(this, FuncMgr?.configHelper);
        }

        protected virtual TVar NewVar(Unit unit)
        {
            return new TVar(unit) { Digits = Range.Digits, Decimals = Range.Decimals, MaxDigits = Range.Option.DigitsMax };
        }

        /// <summary>Makes the shown range follow a new unit/resolution; PV and the functions start over.</summary>
        protected void ApplyRange(TRange range)
        {
            Range = range;
            InitializeProcessVariableManager();
            FuncMgr.Reset();
        }

        /// <summary>Runs one raw sample (in rawUnit) through the pipeline.</summary>
        protected void Process(double raw, Unit rawUnit, DateTime time)
        {
            var pv = VarMgr.Ref.PV;
            var value = ConvertRaw(raw, rawUnit);
            SetOverRange(!double.IsNaN(value) && IsBeyondRange(value));
            pv.Value = FuncMgr.Process(value, pv.Unit, time);
            var stability = FuncMgr.GetProcessFunction<Stability>();
            SetStabled(stability != null && stability.IsStabled);
        }

        protected virtual double ConvertRaw(double raw, Unit rawUnit) => Units.Convert(raw, rawUnit, VarMgr.Ref.PV.Unit);

        /// <summary>Beyond the range by more than 1 % of its span.</summary>
        protected bool IsBeyondRange(double value)
        {
            var margin = Math.Abs(Range.Span) * 0.01;
            return value < Range.LRV - margin || value > Range.URV + margin;
        }

        private void SetOverRange(bool overRange)
        {
            if (IsOverRange == overRange) return;
            IsOverRange = overRange;
            OnOverRangeStatusChanged?.Invoke(this, overRange);
        }

        private void SetStabled(bool stabled)
        {
            if (IsStabled == stabled) return;
            IsStabled = stabled;
            OnStableStatusChanged?.Invoke(this, stabled);
        }
    }
}
