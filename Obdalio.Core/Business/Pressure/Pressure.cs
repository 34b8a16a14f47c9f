/*
 * Turns raw pressure readings into the shown pressure type and feeds them to the selected range's
 * processing. A PressureChannel holds one PressureFunctionalItem per range. SetProcessValues
 * stamps a batch with one time, may reselect by auto-range, then calls the selected item's
 * SetProcessValue. That method moves the reading to kPa, adds the absolute offset, shifts between
 * gauge and absolute by the shared AtmosphericPressure value and calls the base Process.
 */
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>The atmosphere used to turn absolute readings into gauge ones and back.</summary>
    public static class AtmosphericPressure
    {
        /// <summary>
        /// Read on each conversion by every item and by height correction, so a change affects all
        /// later readings.
        /// </summary>
        public static double Value_kPa { get; set; } = 101.325;
    }

    public class PressureFunctionalItem : BaseFunctionalItem
    {
        /// <summary>
        /// The range the item was built with; SetParameters always derives the shown range (PRange,
        /// PType, PUnit) from it, so repeated changes never compound conversion rounding.
        /// </summary>
        public TPressureRange InnerRange { get; }
        public override TRange InnerRangeBase => InnerRange;
        public TPressureRange PRange => (TPressureRange)Range;
        public PressureType PType => PRange.PType;
        public PressureUnit PUnit => PRange.PUnit;
        /// <summary>(seconds, readings per that time)</summary>
        public Tuple<int, int> ReadingRate { get; private set; } = Tuple.Create(1, 3);
        /// <summary>A jump the quick-follow filter follows at once: 0.1 % of the module's span.</summary>
        public double FilterQuickFollowDelta_kPa => InnerRange.Span_kPa * 0.001;
        /// <summary>Offset added to absolute readings (kPa), e.g. from matching a barometer.</summary>
        public double AbsDelta_kPa { get; private set; }

        public PressureFunctionalItem(Guid guid, PressureChannel channel, TPressureRange innerRange)
            : base(guid, channel, innerRange)
        {
            InnerRange = innerRange;
        }

        protected override TVar NewVar(Unit unit)
        {
            return new TPressureVar((PressureUnit)unit, PType) { Digits = Range.Digits, Decimals = Range.Decimals, MaxDigits = Range.Option.DigitsMax };
        }

        /// <summary>
        /// Shows the range in another pressure type, unit and resolution. A resolution outside the
        /// range's options, or an unknown unit, is refused.
        /// </summary>
        public bool SetParameters(PressureType pType, PressureUnit unit, int digits)
        {
            if (unit == null || digits < InnerRange.Option.DigitsMin || digits > InnerRange.Option.DigitsMax)
                return false;
            ApplyRange(InnerRange.To(pType, unit, digits));
            return true;
        }

        public void SetAbsDelta_kPa(double delta_kPa)
        {
            AbsDelta_kPa = delta_kPa;
        }

        public bool SetReadingRate(int seconds, int count)
        {
            var commands = Channel.Module?.Commands;
            // With no module or commands the rate is only stored and true returned; a refusal
            // leaves ReadingRate as it was.
            if (commands != null && !commands.SetReadingRate(seconds, count))
                return false;
            ReadingRate = Tuple.Create(seconds, count);
            return true;
        }

        internal void SetProcessValue(PressureType rawType, PressureUnit rawUnit, double raw, DateTime time)
        {
            // Example, atmosphere 101.325: raw 200 kPa A with AbsDelta_kPa 0.5, shown as G, gives
            // 200 + 0.5 − 101.325 = 99.175 kPa.
            var kPa = PressureUnit.ConverttoKPa(raw, rawUnit);
            var rawAbsolute = IsAbsolute(rawType);
            if (rawAbsolute) kPa += AbsDelta_kPa;
            var shownAbsolute = IsAbsolute(PType);
            // D and S count as non-absolute, so only a change between absolute and non-absolute
            // moves by the atmosphere.
            if (rawAbsolute && !shownAbsolute) kPa -= AtmosphericPressure.Value_kPa;
            else if (!rawAbsolute && shownAbsolute) kPa += AtmosphericPressure.Value_kPa;
            Process(kPa, PressureUnit.kPa, time);
        }

        private static bool IsAbsolute(PressureType pType) => pType == PressureType.A || pType == PressureType.Total || pType == PressureType.Ambient;
    }

    public static class PressureHelper
    {
        /// <summary>The usual five calibration points, 0/25/50/75/100 % of the selected range, in kPa.</summary>
        public static List<double> GetDefaultCalibrationPointsWithkPa(PressureChannel channel)
        {
            // Needs a selected pressure item; the inner range is used, so the shown unit and
            // resolution do not matter.
            var range = channel.SelectedPressureFunctionalItem.InnerRange;
            var lrv = PressureUnit.ConverttoKPa(range.LRV, range.PUnit);
            var urv = PressureUnit.ConverttoKPa(range.URV, range.PUnit);
            // Point i is LRV + span·i/4, e.g. 0–200 kPa gives 0, 50, 100, 150, 200.
            return Enumerable.Range(0, 5).Select(i => lrv + (urv - lrv) * i / 4).ToList();
        }
    }

    public class PressureChannel : BaseChannel
    {
        public PressureChannel(Guid guid, ChannelType channelType, string name, BaseModule module) : base(guid, channelType, name, module)
        {
        }

        public override SignalCategory Signal => SignalCategory.Pressure;
        public PressureFunctionalItem[] PressureFunctionalItems => FunctionalItems.OfType<PressureFunctionalItem>().ToArray();
        public PressureFunctionalItem SelectedPressureFunctionalItem => SelectedFunctionalItem as PressureFunctionalItem;
        public TPressureRange Range => SelectedPressureFunctionalItem?.PRange;
        public PressureUnit PUnit => SelectedPressureFunctionalItem?.PUnit;
        public bool IsAutoRangeEnabled { get; private set; }

        /// <summary>All ranges together, in the selected range's own unit and type.</summary>
        public TPressureRange UnionRange
        {
            get
            {
                var first = SelectedPressureFunctionalItem?.InnerRange;
                if (first == null) return null;
                var items = PressureFunctionalItems;
                // Every range is converted into the selected inner range's unit, comparing units
                // only, not types; e.g. 0–100 kPa selected plus −1–1 bar gives −100–100 kPa.
                var lrv = items.Min(o => Units.Convert(o.InnerRange.LRV, o.InnerRange.Unit, first.Unit));
                var urv = items.Max(o => Units.Convert(o.InnerRange.URV, o.InnerRange.Unit, first.Unit));
                return new TPressureRange("UnionRange", first.PType, first.PUnit, lrv, urv, first.Digits, first.MaxDecimals, first.Accuracy, (TPressureRangeOption)first.Option);
            }
        }

        public void SetIsAutoRangeEnabled(bool enabled)
        {
            IsAutoRangeEnabled = enabled;
        }

        /// <summary>Zeroes the module at the reference value (through its commands).</summary>
        public bool Zero(double referenceValue)
        {
            // False when there is no module or it has no commands.
            return Module?.Commands?.Zero(referenceValue) ?? false;
        }

        /// <summary>
        /// Feeds readings (in order) to the selected range. With auto-range on, the narrowest range
        /// whose own span holds the reading is selected first.
        /// </summary>
        public void SetProcessValues(PressureType pType, PressureUnit unit, double[] values)
        {
            // One timestamp for the whole batch, so time-based filtering and stability treat these
            // readings as simultaneous.
            var now = DateTime.Now;
            foreach (var value in values)
            {
                // NaN readings skip range selection but are still passed on.
                if (IsAutoRangeEnabled && FunctionalItems.Length > 1 && !double.IsNaN(value))
                {
                    var kPa = PressureUnit.ConverttoKPa(value, unit);
                    // Compared in kPa against each inner range regardless of pressure type; among
                    // equal spans the earlier item wins, as OrderBy is stable.
                    var fit = PressureFunctionalItems
                        .Where(o => PressureUnit.ConverttoKPa(o.InnerRange.LRV, o.InnerRange.PUnit) <= kPa && kPa <= PressureUnit.ConverttoKPa(o.InnerRange.URV, o.InnerRange.PUnit))
                        .OrderBy(o => o.InnerRange.Span_kPa).FirstOrDefault();
                    // If no range holds the reading, the selection stays.
                    if (fit != null && fit != SelectedFunctionalItem)
                        SetFunctionalItems(FunctionalItems, fit);
                }
                // The item selected by now gets the reading, so a switch applies to this same
                // value.
                SelectedPressureFunctionalItem?.SetProcessValue(pType, unit, value, now);
            }
        }
    }
}
