/*
 * Runs one functional item's readings through a fixed chain of process functions and holds their
 * settings. The chain order is height correction (pressure ranges only), filter, tare, stability,
 * statistics, each getting the previous output. So tare works on filtered values, and stability
 * and statistics see tared ones. FunctionConfigHelper keeps the config objects and pushes each
 * into its function, so the chain must be built first.
 */
using Obdalio.Business.Config;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>The process functions of one functional item, run in order on each sample.</summary>
    public class ProcessFunctionManager
    {
        private readonly List<ProcessFunction> _Functions = new List<ProcessFunction>();
        public FunctionConfigHelper configHelper { get; }
        public BaseFunctionalItem Item { get; }

        public ProcessFunctionManager(BaseFunctionalItem item, FunctionConfigHelper settings = null)
        {
            Item = item;
            // Only pressure items get this step; for others GetProcessFunction<HeightCorrection>
            // returns null.
            if (item.InnerRangeBase is TPressureRange)
                _Functions.Add(new HeightCorrection());
            _Functions.Add(new Filter());
            _Functions.Add(new Tare());
            _Functions.Add(new Stability());
            _Functions.Add(new Statistics(this));
            // The functions work in the shown unit from the start, before the first reading.
            foreach (var function in _Functions)
                function.Unit = item.Range.Unit;
            // Made after the chain is filled, because CopyFrom pushes settings into the functions
            // at once.
            configHelper = new FunctionConfigHelper(this);
            if (settings != null)
                configHelper.CopyFrom(settings);
        }

        public T GetProcessFunction<T>() where T : ProcessFunction
        {
            // First function of that type, or null.
            return _Functions.OfType<T>().FirstOrDefault();
        }

        public double Process(double value, Unit unit, DateTime time)
        {
            foreach (var function in _Functions)
            {
                value = function.Apply(value, unit, time);
                // The value right after filtering, before tare, is published as the Filtered
                // variable when the item has one.
                if (function is Filter)
                {
                    var filtered = Item.VarMgr["Filtered"];
                    if (filtered != null) filtered.Value = value;
                }
            }
            return value;
        }

        public void Reset()
        {
            // Clears running state such as filter output, stability history and statistics;
            // configs stay.
            foreach (var function in _Functions)
                function.Reset();
        }
    }

    /// <summary>
    /// The settings of an item's process functions. Get* hand out the settings in force; Set* put
    /// new ones in force (the functions start over).
    /// </summary>
    public class FunctionConfigHelper
    {
        private readonly ProcessFunctionManager _Manager;
        private FilterConfig _Filter = new FilterConfig();
        private StabilityConfig _Stability = new StabilityConfig();
        private TareConfig _Tare = new TareConfig();
        private HeightCorrectionConfig _HeightCorrection = new HeightCorrectionConfig();
        private TRange _StabilityRange;

        internal FunctionConfigHelper(ProcessFunctionManager manager)
        {
            _Manager = manager;
        }

        internal void CopyFrom(FunctionConfigHelper other)
        {
            // Config objects are taken over by reference, so both helpers share them afterwards.
            SetFilterConfig(other._Filter);
            SetStabilityConfig(other._Stability, other._StabilityRange);
            SetTareConfig(other._Tare);
            // Height correction is put in force here even if the other helper only kept it.
            SetHeightCorrectionConfig(other._HeightCorrection, true);
        }

        public FilterConfig GetFilterConfig() => _Filter;
        public StabilityConfig GetStabilityConfig() => _Stability;
        public TareConfig GetTareConfig() => _Tare;
        public HeightCorrectionConfig GetHeightCorrectionConfig() => _HeightCorrection;

        public void SetFilterConfig(FilterConfig config)
        {
            _Filter = config ?? new FilterConfig();
            var f = _Manager.GetProcessFunction<Filter>();
            f.Config = _Filter;
            f.Reset();
        }

        /// <summary>range is what a percent stability value is a percent of (the item's own range when null).</summary>
        public void SetStabilityConfig(StabilityConfig config, TRange range = null)
        {
            _Stability = config ?? new StabilityConfig();
            _StabilityRange = range;
            var s = _Manager.GetProcessFunction<Stability>();
            s.Config = _Stability;
            // A null range falls back to the item's Range as it is at this call.
            s.Range = range ?? _Manager.Item.Range;
            s.Reset();
        }

        public void SetTareConfig(TareConfig config)
        {
            _Tare = config ?? new TareConfig();
            // Unlike the filter and stability setters this does not reset the function; the new
            // tare applies from the next sample.
            _Manager.GetProcessFunction<Tare>().Config = _Tare;
        }

        /// <summary>apply false keeps the setting for later without using it yet.</summary>
        public void SetHeightCorrectionConfig(HeightCorrectionConfig config, bool apply)
        {
            _HeightCorrection = config ?? new HeightCorrectionConfig();
            var h = _Manager.GetProcessFunction<HeightCorrection>();
            // Without a HeightCorrection step the config is still kept for
            // GetHeightCorrectionConfig and CopyFrom.
            if (h != null && apply)
                h.Config = _HeightCorrection;
        }
    }
}
