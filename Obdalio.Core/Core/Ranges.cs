namespace Obdalio.Core
{
    /// <summary>
    /// Numbers match ZALVOTRA.Common.NngPressureType for G/A/D/S (the backend parses one from the
    /// other's name). Total is an absolute sum of channels, Ambient the atmosphere itself.
    /// </summary>
    public enum PressureType
    {
        G = 0,
        A = 1,
        D = 2,
        S = 3,
        Total = 4,
        Ambient = 5,
    }

    public enum UnitsType
    {
        Metric,
        Imperial,
        SAE,
    }

    public abstract class TAccuracy
    {
    }

    public class TTextualAccuracy : TAccuracy
    {
        public string Text { get; }

        public TTextualAccuracy(string text)
        {
            Text = text ?? string.Empty;
        }

        public override string ToString() => Text;
    }

    /// <summary>Accuracy as a percentage of full scale, e.g. "0.01%FS".</summary>
    public class TFullScaleAccuracy : TAccuracy
    {
        public double Percent { get; }

        public TFullScaleAccuracy(double percent)
        {
            Percent = percent;
        }

        public override string ToString() => Percent.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%FS";
    }

    /// <summary>The resolutions (significant digits) a range may be shown with.</summary>
    public class TRangeOption
    {
        public int DigitsMin { get; }
        public int DigitsMax { get; }

        public TRangeOption(int digitsMin, int digitsMax)
        {
            DigitsMin = digitsMin;
            DigitsMax = digitsMax;
        }
    }

    public class TTemperatureRangeOption : TRangeOption
    {
        public TTemperatureRangeOption(int digitsMin, int digitsMax) : base(digitsMin, digitsMax)
        {
        }
    }

    public class TPressureRangeOption : TRangeOption
    {
        public PressureType LimitPType { get; private set; }
        public double LimitLRV_kPa { get; private set; } = double.NegativeInfinity;
        public double LimitURV_kPa { get; private set; } = double.PositiveInfinity;

        public TPressureRangeOption(int digitsMin, int digitsMax) : base(digitsMin, digitsMax)
        {
        }

        /// <summary>The limits of what the range may be set to, kept in kPa.</summary>
        public void SetRangeLimit(PressureType pType, PressureUnit unit, double lrv, double urv)
        {
            LimitPType = pType;
            LimitLRV_kPa = PressureUnit.ConverttoKPa(lrv, unit);
            LimitURV_kPa = PressureUnit.ConverttoKPa(urv, unit);
        }
    }

    /// <summary>Any range: what it is called and the text it is shown and stored under.</summary>
    public abstract class Range
    {
        public abstract string RangeText { get; }

        public override string ToString() => RangeText;
    }

    /// <summary>
    /// A measuring range. Digits is the resolution in significant digits; Decimals follows from it
    /// and the larger end of the range, capped by the decimals the range was made with.
    /// </summary>
    public class TRange : Range
    {
        public static readonly TRange Empty = new TRange(string.Empty, Unit.Empty, 0, 0, 0, 0, new TTextualAccuracy(string.Empty), new TRangeOption(0, 0));

        public string Name { get; }
        public Unit Unit { get; }
        public double LRV { get; }
        public double URV { get; }
        public int Digits { get; }
        public int MaxDecimals { get; }
        public TAccuracy Accuracy { get; }
        public TRangeOption Option { get; }

        public TRange(string name, Unit unit, double lrv, double urv, int digits, int decimals, TAccuracy accuracy, TRangeOption option)
        {
            Name = name;
            Unit = unit;
            LRV = lrv;
            URV = urv;
            Digits = digits;
            MaxDecimals = decimals;
            Accuracy = accuracy;
            Option = option;
        }

        public int UnitId => Unit.Id;
        public virtual string UnitText => Unit.Name;
        public double Span => URV - LRV;

        public int Decimals
        {
            get
            {
                var intDigits = XConvert.IntegerDigits(Math.Max(Math.Abs(LRV), Math.Abs(URV)));
                return Math.Max(0, Math.Min(MaxDecimals, Digits - intDigits));
            }
        }

        public string LRVText => XConvert.ToString(LRV, Decimals, true);
        public string URVText => XConvert.ToString(URV, Decimals, true);
        public string RangeTextWithoutUnit => $"{LRVText}~{URVText}";
        public override string RangeText => $"{RangeTextWithoutUnit} {UnitText}";
    }

    public class TTemperatureRange : TRange
    {
        public static new readonly TTemperatureRange Empty = new TTemperatureRange(string.Empty, TemperatureUnit.C, 0, 0, 0, 0, new TTextualAccuracy(string.Empty), new TTemperatureRangeOption(0, 0));

        public TTemperatureRange(string name, TemperatureUnit unit, double lrv, double urv, int digits, int decimals, TAccuracy accuracy, TTemperatureRangeOption option)
            : base(name, unit, lrv, urv, digits, decimals, accuracy, option)
        {
        }

        public TemperatureUnit TUnit => (TemperatureUnit)Unit;
        public double Span_C => TemperatureUnit.ConvertToCelsius(URV, TUnit) - TemperatureUnit.ConvertToCelsius(LRV, TUnit);

        /// <summary>The same range in another unit and resolution.</summary>
        public TTemperatureRange To(TemperatureUnit unit, int digits)
            => new TTemperatureRange(Name, unit, Units.Convert(LRV, Unit, unit), Units.Convert(URV, Unit, unit), digits, MaxDecimals, Accuracy, (TTemperatureRangeOption)Option);
    }

    public class TPressureRange : TRange
    {
        public PressureType PType { get; }

        public TPressureRange(string name, PressureType pType, PressureUnit unit, double lrv, double urv, int digits, int decimals, TAccuracy accuracy, TPressureRangeOption option)
            : base(name, unit, lrv, urv, digits, decimals, accuracy, option)
        {
            PType = pType;
        }

        public PressureUnit PUnit => (PressureUnit)Unit;
        public override string UnitText => $"{Unit.Name} {PType}";
        public double Span_kPa => PressureUnit.ConverttoKPa(URV, PUnit) - PressureUnit.ConverttoKPa(LRV, PUnit);

        /// <summary>
        /// A unit qualifies when the range's larger end, shown in it, needs no more integer digits
        /// than the option's largest resolution and its span is not below one step of that resolution.
        /// </summary>
        public bool IsQualifiedPressureUnit(PressureUnit unit)
        {
            var lrv = Units.Convert(LRV, PUnit, unit);
            var urv = Units.Convert(URV, PUnit, unit);
            var intDigits = XConvert.IntegerDigits(Math.Max(Math.Abs(lrv), Math.Abs(urv)));
            var span = Math.Abs(urv - lrv);
            return intDigits <= Option.DigitsMax && span >= Math.Pow(10, intDigits - Option.DigitsMax);
        }

        /// <summary>The same range in another pressure type, unit and resolution.</summary>
        public TPressureRange To(PressureType pType, PressureUnit unit, int digits)
            => new TPressureRange(Name, pType, unit, Units.Convert(LRV, Unit, unit), Units.Convert(URV, Unit, unit), digits, Math.Max(MaxDecimals, digits), Accuracy, (TPressureRangeOption)Option);
    }

    /// <summary>A value with its unit and the resolution it is shown with.</summary>
    public class TVar
    {
        public double Value { get; set; } = double.NaN;
        public Unit Unit { get; set; }
        public int Digits { get; set; }
        public int Decimals { get; set; }
        public int MaxDigits { get; set; }

        public TVar(Unit unit)
        {
            Unit = unit ?? Unit.Empty;
        }

        public virtual string UnitText => Unit.Name;
        public string ValueText => XConvert.ToString(Value, Digits, Decimals, MaxDigits);

        public override string ToString() => ValueText + " " + UnitText;
    }

    public class TPressureVar : TVar
    {
        public PressureType PType { get; set; }

        public TPressureVar(PressureUnit unit, PressureType pType) : base(unit)
        {
            PType = pType;
        }

        public override string UnitText => $"{Unit.Name} {PType}";
        public double Value_kPa => PressureUnit.ConverttoKPa(Value, (PressureUnit)Unit);
    }

    /// <summary>Height-correction inputs to metric.</summary>
    public static class UnitsConverter
    {
        // metric: cm, kg/m³, m/s²; imperial/SAE: in, lb/ft³, ft/s² (the UI's units)
        private const double Foot = 0.3048;
        private const double Inch = 2.54;
        private const double PoundPerCubicFoot = 16.018463373960138;

        private static double Convert(double value, UnitsType from, UnitsType to, double imperialInMetric)
        {
            if ((from == UnitsType.Metric) == (to == UnitsType.Metric))
                return value;
            return from == UnitsType.Metric ? value / imperialInMetric : value * imperialInMetric;
        }

        public static double ToHeight(double height, UnitsType from, UnitsType to) => Convert(height, from, to, Inch);
        public static double ToDensity(double density, UnitsType from, UnitsType to) => Convert(density, from, to, PoundPerCubicFoot);
        public static double ToGravity(double gravity, UnitsType from, UnitsType to) => Convert(gravity, from, to, Foot);
    }
}

namespace Obdalio.Core
{
    /// <summary>Who a calibration belongs to; names match ZALVOTRA.Common.NngCalibrationRole.</summary>
    public enum CalibrationRole
    {
        Manufacturer,
        User,
        Engineer,
    }
}
