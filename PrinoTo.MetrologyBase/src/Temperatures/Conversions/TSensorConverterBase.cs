using System;
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// A temperature sensor's conversion between its electrical signal (E) and temperature (T), with
    /// the catalogue data (type id, names, ranges and units). Conversions give ERROR_VALUE where they fail.
    /// </summary>
    public abstract class TSensorConverterBase : ICloneable
    {
        public const double ERROR_VALUE = -99999;

        public TSensorConverterBase() { }

        public TSensorConverterBase(double precisionLimit)
        {
            PrecisionLimit = precisionLimit;
        }

        public TSensorConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = 1E-7)
        {
            TypeID = sensorTypeID;
            Name = name;
            OfficalName = officalName;
            EMin = eMin;
            EMax = eMax;
            EUnit = electricalUnit;
            TMin = tMin;
            TMax = tMax;
            TUnit = temperatureUnit;
            IsConvertible = isConvertible;
            PrecisionLimit = precisionLimit;
        }

        public int TypeID { get; set; }
        public string Name { get; set; }
        public string OfficalName { get; set; }
        public double EMin { get; set; }
        public double EMax { get; set; }
        public Unit EUnit { get; set; }
        public double TMin { get; set; }
        public double TMax { get; set; }
        public Unit TUnit { get; set; }
        public bool IsConvertible { get; set; }

        /// <summary>
        /// Tolerance of the iterative (bisection) conversions, in the electrical unit.
        /// </summary>
        public double PrecisionLimit { get; set; } = 1E-7;

        /// <summary>
        /// True when the converter takes its coefficients from UserArgs.
        /// </summary>
        public virtual bool IsCustomArgs { get { return false; } }

        public TSensorConversionArgs UserArgs { get; set; }

        /// <summary>
        /// Temperature to electrical signal.
        /// </summary>
        public abstract double TtoE(double t);

        /// <summary>
        /// Electrical signal to temperature.
        /// </summary>
        public abstract double EtoT(double e);

        /// <summary>
        /// Differential coefficient dE/dt at t (central difference over ±0.001).
        /// </summary>
        public virtual double DC(double t)
        {
            return (TtoE(t + 0.001) - TtoE(t - 0.001)) / 0.002;
        }

        /// <summary>
        /// Inverts TtoE (rising with t) by bisection between tLow and tHigh until the signal is within
        /// PrecisionLimit; ERROR_VALUE when e lies outside the signals of that interval.
        /// </summary>
        protected double EtoT(double e, double tLow, double tHigh)
        {
            double eLow = TtoE(tLow);
            double eHigh = TtoE(tHigh);
            if (double.IsNaN(e) || e < eLow || e > eHigh)
                return ERROR_VALUE;
            double t = (tLow + tHigh) / 2;
            for (int i = 0; i < 200; i++)
            {
                t = (tLow + tHigh) / 2;
                double diff = TtoE(t) - e;
                if (Math.Abs(diff) <= PrecisionLimit)
                    break;
                if (diff < 0)
                    tLow = t;
                else
                    tHigh = t;
            }
            return t;
        }

        public virtual TSensorConversionArgs GetSensorDefaultArgs()
        {
            return null;
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
