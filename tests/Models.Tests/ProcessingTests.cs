/*
 * Exercises how profiles and set points convert their string values between display units and then
 * round them, plus the framework's rounding and parsing helpers. The order used is
 * InitializeDataProcessing with the unit config the data is in, then UnitConvert to the target
 * config. Rounding re-initializes with the target config and then calls RoundDataDecimalDigits.
 */
using System.Globalization;
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Models;
using Selbera.Domain.Thermology;

namespace Models.Tests
{
    public class ProcessingTests
    {
        [Fact]
        public void CriteriaConvertAndRoundToTheDisplayUnit()
        {
            // Forces a period as the decimal separator, so strings such as "0.18" parse and format
            // as expected. This applies to the current thread and is not reset afterwards.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var celsius = new MeasureInfoConfig { MeasureType = MeasureType.Temperature, Unit = TemperatureUnit.C, DecimalDigits = 2 };
            var fahrenheit = new MeasureInfoConfig { MeasureType = MeasureType.Temperature, Unit = TemperatureUnit.F, DecimalDigits = 1 };
            var profile = new IndicationCalibrationTaskProfile
            {
                RefStabilityCriteria = "0.1",
                ProbeStabilityCriteria = "0.1",
                CalibrationPointDeviationCriteria = "0.5",
                VerificationPointDeviationCriteria = "0.3",
            };
            profile.InitializeDataProcessing(new[] { celsius });
            // Criteria are temperature differences: 0.1 °C is 0.18 °F.
            profile.UnitConvert(new[] { fahrenheit });
            // Ref stability is 0.1 × 1.8 = 0.18 with no +32 offset. Deviation is 0.5 × 1.8 = 0.9,
            // and it is written back into the string property.
            Assert.Equal(0.18, profile.DRefStabilityCriteria, 9);
            Assert.Equal(0.9, double.Parse(profile.CalibrationPointDeviationCriteria), 9);
            // Re-initializing with the Fahrenheit config, which has one decimal digit, sets the
            // digits used for rounding.
            profile.InitializeDataProcessing(new[] { fahrenheit });
            profile.RoundDataDecimalDigits();
            // The expected strings show that rounding is not uniform. Ref stability stays "0.18",
            // while probe stability goes 0.18 → "0.2" and verification goes 0.3 × 1.8 = 0.54 →
            // "0.5".
            Assert.Equal("0.18", profile.RefStabilityCriteria);
            Assert.Equal("0.2", profile.ProbeStabilityCriteria);
            Assert.Equal("0.5", profile.VerificationPointDeviationCriteria);
        }

        [Fact]
        public void SetPointConvertsAsATemperature()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            foreach (var point in new CalibrationTaskSetPointBase[] { new UserCalibrationTaskSetPoint { SetPointValue = "100" }, new IndicationCalibrationTaskSetPoint { SetPointValue = "100" } })
            {
                point.InitializeDataProcessing(new[] { new MeasureInfoConfig { MeasureType = MeasureType.Temperature, Unit = TemperatureUnit.C } });
                point.UnitConvert(new[] { new MeasureInfoConfig { MeasureType = MeasureType.Temperature, Unit = TemperatureUnit.F } });
                // A set point converts as an absolute temperature, unlike the criteria: 100 × 1.8
                // + 32 = 212. Both set point subclasses must agree.
                Assert.Equal(212, point.DSetPointValue, 9);
            }
        }

        [Fact]
        public void FrameworkRounding()
        {
            // Rounds half up to the given digits and keeps trailing zeros ("1.50"). Positive
            // infinity becomes the text "+OL".
            Assert.Equal("2.35", DecimalDigitsRound.Round(2.346, 2));
            Assert.Equal("1.50", DecimalDigitsRound.Round(1.5, 2));
            Assert.Equal("+OL", DecimalDigitsRound.Round(double.PositiveInfinity, 2));
            // Limits the number to 5 digits in total, so 123.456 keeps two decimals and becomes
            // 123.46.
            Assert.Equal(123.46, DataLengthRound.Round(123.456, 5), 9);
            Assert.True(DataConverter.ICStringToDouble("1.5", out double v) && v == 1.5);
        }
    }
}
