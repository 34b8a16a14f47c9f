/*
 * Defines the humidity and temperature functional items and the channel that holds both for a
 * combined probe. Each item keeps its module range (InnerRange) apart from the range shown, and
 * changing either goes through ApplyRange, which rebuilds PV and resets the process functions.
 * Each reading is fed to both items as a pair: each item processes its own value and stores the
 * other as its companion TV. The channel finds its items by type, not by position, and skips a
 * kind it does not hold.
 */
using Obdalio.Business.Humidity;
using Obdalio.Business.Temperature;
using Obdalio.Core;

namespace Obdalio.Business.Humidity
{
    public class HumidityFunctionalItem : BaseFunctionalItem
    {
        public TRange InnerRange { get; private set; }
        public override TRange InnerRangeBase => InnerRange;

        public HumidityFunctionalItem(BaseChannel channel, TRange innerRange) : base(Guid.NewGuid(), channel, innerRange)
        {
            InnerRange = innerRange;
        }

        internal void SetInnerRange(TRange range)
        {
            InnerRange = range;
            // ApplyRange also shows this new range, so any unit or resolution chosen earlier
            // through SetParameters is dropped.
            ApplyRange(range);
        }

        /// <summary>%RH is the only unit; only the resolution changes. Outside the range's options is refused.</summary>
        public bool SetParameters(int digits)
        {
            if (digits < InnerRange.Option.DigitsMin || digits > InnerRange.Option.DigitsMax)
                return false;
            // The shown range copies the module range with only the digits changed, so unit,
            // limits, decimals, accuracy and options stay the same.
            ApplyRange(new TRange(InnerRange.Name, InnerRange.Unit, InnerRange.LRV, InnerRange.URV, digits, InnerRange.MaxDecimals, InnerRange.Accuracy, InnerRange.Option));
            return true;
        }

        internal void SetProcessValue(double value, HumidityUnit unit, double temperature, TemperatureUnit tUnit, DateTime time)
        {
            // The companion reading gets a fresh TVar each sample with a fixed resolution, and is
            // stored before Process runs.
            VarMgr.Ref.TV = new TVar(tUnit) { Value = temperature, Digits = 4, Decimals = 1, MaxDigits = 5 };
            Process(value, unit, time);
        }
    }
}

namespace Obdalio.Business.Temperature
{
    public class TemperatureFunctionalItem : BaseFunctionalItem
    {
        public TTemperatureRange InnerRange { get; private set; }
        public override TRange InnerRangeBase => InnerRange;

        public TemperatureFunctionalItem(BaseChannel channel, TTemperatureRange innerRange) : base(Guid.NewGuid(), channel, innerRange)
        {
            InnerRange = innerRange;
        }

        internal void SetInnerRange(TTemperatureRange range)
        {
            InnerRange = range;
            ApplyRange(range);
        }

        /// <summary>Shows the range in another unit and resolution; outside the range's options is refused.</summary>
        public bool SetParameters(TemperatureUnit unit, int digits)
        {
            // A null unit is refused along with an out-of-range resolution, and nothing changes on
            // refusal.
            if (unit == null || digits < InnerRange.Option.DigitsMin || digits > InnerRange.Option.DigitsMax)
                return false;
            // To builds the range in the new unit and digits; the module range itself is kept.
            ApplyRange(InnerRange.To(unit, digits));
            return true;
        }

        internal void SetProcessValue(double value, TemperatureUnit unit, double humidity, HumidityUnit hUnit, DateTime time)
        {
            VarMgr.Ref.TV = new TVar(hUnit) { Value = humidity, Digits = 4, Decimals = 1, MaxDigits = 5 };
            Process(value, unit, time);
        }
    }
}

namespace Obdalio.Business.HT
{
    /// <summary>The one channel of a humidity/temperature probe: item 0 humidity, item 1 temperature.</summary>
    public class HTChannel : BaseChannel
    {
        public HTChannel(Guid guid, ChannelType channelType, string name, BaseModule module) : base(guid, channelType, name, module)
        {
        }

        public HumidityFunctionalItem HumidityItem => FunctionalItems.OfType<HumidityFunctionalItem>().FirstOrDefault();
        public TemperatureFunctionalItem TemperatureItem => FunctionalItems.OfType<TemperatureFunctionalItem>().FirstOrDefault();

        public TRange Range => SelectedFunctionalItem?.Range;

        /// <summary>
        /// Anything but a selected temperature item, including no selection, reports Humidity.
        /// </summary>
        public override SignalCategory Signal => SelectedFunctionalItem is TemperatureFunctionalItem ? SignalCategory.Temperature : SignalCategory.Humidity;

        public void SetInnerRange(TRange humidityRange, TTemperatureRange temperatureRange)
        {
            HumidityItem?.SetInnerRange(humidityRange);
            TemperatureItem?.SetInnerRange(temperatureRange);
        }

        /// <summary>Feeds the probe's readings (in order, pairwise) to both items.</summary>
        public void SetProcessValues(HumidityUnit hUnit, double[] humidities, TemperatureUnit tUnit, double[] temperatures)
        {
            // One timestamp for the whole call, so every pair in it shares the same time.
            var now = DateTime.Now;
            // Example: 3 humidities and 2 temperatures give 3 passes; the third pairs the humidity
            // with NaN, and the temperature item processes NaN, which Process never flags as
            // over-range.
            for (int i = 0; i < Math.Max(humidities.Length, temperatures.Length); i++)
            {
                var h = i < humidities.Length ? humidities[i] : double.NaN;
                var t = i < temperatures.Length ? temperatures[i] : double.NaN;
                HumidityItem?.SetProcessValue(h, hUnit, t, tUnit, now);
                TemperatureItem?.SetProcessValue(t, tUnit, h, hUnit, now);
            }
        }
    }
}
