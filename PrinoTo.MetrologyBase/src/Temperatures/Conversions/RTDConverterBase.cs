/*
 * Holds the nominal resistance R0 shared by the resistance-thermometer converters. The
 * constructors pass everything else to TSensorConverterBase and then store r0. The converters
 * compute with R0Value, which switches to the user-supplied R0 when custom arguments are active.
 */
using Selbera.Domain;

namespace PrinoTo.MetrologyBase.Temperatures.Conversions
{
	/// <summary>
	///  Абстрактный класс RTD датчика
	/// </summary>
	public abstract  class RTDConverterBase : TSensorConverterBase
	{
		/// <summary>
		/// базовое сопротивление
		/// </summary>
		private double _R0;
		public double R0
		{
			get { return _R0; }
			set
			{
				_R0 = value;
			}
		}

		public double R0Value
		{
			get
			{
				// UserArgs is read as RTDConversionArgs only when IsCustomArgs is true and
				// UserArgs is set; otherwise the stored R0 is returned.
				if (IsCustomArgs && UserArgs != null)
				{
					return (UserArgs as RTDConversionArgs).R0;
				}
				else
				{
					return R0;
				}
			}
		}

		public RTDConverterBase() : base() { }
		public RTDConverterBase(double r0) : base()
		{
			R0 = r0;
		}
		public RTDConverterBase(double r0, double precisionLimit) : base(precisionLimit)
		{
			R0 = r0;
		}
		public RTDConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
				 double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = 1E-7)
			: base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
		{
			R0 = r0;
		}
	}
}
