/*
 * Defines ten fixed nominal supply levels, each with a band of 5% either side and a display text,
 * all built once when the type is first used. A caller picks one of the static values and passes a
 * reading as text to IsError. Since the only constructor is private, no other band can be created
 * except default(DiagnosticInfoRange), whose band is 0 to 0 with null unit and text.
 */
using PrinoTo.Framework;

namespace PrinoTo.Models
{
	public struct DiagnosticInfoRange
	{
		private const string _VoltageUnit = "V";

		private const string _Millivolt = "mV";

		private static DiagnosticInfoRange _Sys24VPowerVoltage = new DiagnosticInfoRange(27.0, _VoltageUnit);

		private static DiagnosticInfoRange _Dg3p3VPowerVoltage = new DiagnosticInfoRange(3.3, _VoltageUnit);

		private static DiagnosticInfoRange _IPCCpuVoltage = new DiagnosticInfoRange(800.0, _Millivolt);

		private static DiagnosticInfoRange _IPCVBATVoltage = new DiagnosticInfoRange(3000.0, _Millivolt);

		private static DiagnosticInfoRange _IPC12VVoltage = new DiagnosticInfoRange(12000.0, _Millivolt);

		private static DiagnosticInfoRange _IPC5VVoltage = new DiagnosticInfoRange(5000.0, _Millivolt);

		private static DiagnosticInfoRange _IPCDIMMVoltage = new DiagnosticInfoRange(1300.0, _Millivolt);

		private static DiagnosticInfoRange _IPC3p3VVoltage = new DiagnosticInfoRange(3300.0, _Millivolt);

		private static DiagnosticInfoRange _IPC5VSBVoltage = new DiagnosticInfoRange(5000.0, _Millivolt);

		private static DiagnosticInfoRange _IPC3VSBVoltage = new DiagnosticInfoRange(3300.0, _Millivolt);

		public double StandardValue { get; private set; }

		public string Unit { get; private set; }

		public double RangeLower { get; private set; }

		public double RangeUpper { get; private set; }

		public string RangeDesc { get; private set; }

		public static DiagnosticInfoRange Sys24VPowerVoltage => _Sys24VPowerVoltage;

		public static DiagnosticInfoRange Dg3p3VPowerVoltage => _Dg3p3VPowerVoltage;

		public static DiagnosticInfoRange IPCCpuVoltage => _IPCCpuVoltage;

		public static DiagnosticInfoRange IPCVBATVoltage => _IPCVBATVoltage;

		public static DiagnosticInfoRange IPC12VVoltage => _IPC12VVoltage;

		public static DiagnosticInfoRange IPC5VVoltage => _IPC5VVoltage;

		public static DiagnosticInfoRange IPCDIMMVoltage => _IPCDIMMVoltage;

		public static DiagnosticInfoRange IPC3p3VVoltage => _IPC3p3VVoltage;

		public static DiagnosticInfoRange IPC5VSBVoltage => _IPC5VSBVoltage;

		public static DiagnosticInfoRange IPC3VSBVoltage => _IPC3VSBVoltage;

		private DiagnosticInfoRange(double standardValue, string unit)
		{
			// The band is the standard value minus and plus 5%, passed through RoundDouble with 2
			// places. For example, 27.0 V gives 25.65 and 28.35, and 800 mV gives 760 and 840.
			double lower = DecimalDigitsRound.RoundDouble(standardValue - standardValue * 0.05, 2);
			double upper = DecimalDigitsRound.RoundDouble(standardValue + standardValue * 0.05, 2);
			StandardValue = standardValue;
			RangeLower = lower;
			RangeUpper = upper;
			Unit = unit;
			// The bounds go straight after the label and the unit follows the upper bound with no
			// space, as in "正常范围25.65~28.35V".
			RangeDesc = "正常范围" + DecimalDigitsRound.Round(lower, 2) + "~" + DecimalDigitsRound.Round(upper, 2) + unit;
		}

		public bool IsError(string currentValue)
		{
			try
			{
				// Both bounds are inclusive. With 27 V, "25.65" passes and "25.64" is an error.
				// Null, empty or unparsable text fails TryParse and counts as an error, as does
				// "NaN", because every comparison with NaN is false.
				if (double.TryParse(currentValue, out var result) && result >= RangeLower && result <= RangeUpper)
				{
					return false;
				}
				return true;
			}
			catch
			{
				return true;
			}
		}
	}
}
