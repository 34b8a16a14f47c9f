/*
 * Checks that model objects come back from a Json.NET serialize/deserialize cycle as their
 * concrete subclasses when they are held through abstract base-typed lists. It also checks that a
 * unit enum survives the cycle and still drives UnitConverter, and that an unrecognized
 * discriminator makes deserialization fail. Every test except the last goes through RoundTrip; the
 * last one deserializes a literal string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using PrinoTo.Models;

namespace Models.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// Calls the plain JsonConvert overloads with no settings passed, so the tests see whatever
        /// type handling these model types get by default.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        [Fact]
        public void CalibrationParametersKeepTheirKind()
        {
            // The assertions check by index, so each element must come back at the same position
            // as its concrete subclass.
            var list = RoundTrip(new List<CalibrationParameter> { new LinearParameter(), new ITS90Parameter(), new CVDParameter(), new ReferenceJointParameter() });
            Assert.IsType<LinearParameter>(list[0]);
            Assert.IsType<ITS90Parameter>(list[1]);
            Assert.IsType<CVDParameter>(list[2]);
            Assert.IsType<ReferenceJointParameter>(list[3]);
        }

        [Fact]
        public void CollectionDataKeepsItsKind()
        {
            // Only the string Value is set on the thermometer entry, yet the assertion expects the
            // numeric DValue to read 100 after the cycle.
            var list = RoundTrip(new List<CollectionDataBase> { new RTDCollectionData { ElectricityValue = "138.5" }, new ThermometerCollectionData { Value = "100" } });
            Assert.Equal("138.5", Assert.IsType<RTDCollectionData>(list[0]).ElectricityValue);
            Assert.Equal(100, Assert.IsType<ThermometerCollectionData>(list[1]).DValue);
        }

        [Fact]
        public void SetPointsGroupsAndProfilesKeepTheirKind()
        {
            var setPoints = RoundTrip(new List<CalibrationTaskSetPointBase> { new IndicationCalibrationTaskSetPoint(), new UserCalibrationTaskSetPoint() });
            Assert.IsType<IndicationCalibrationTaskSetPoint>(setPoints[0]);
            Assert.IsType<UserCalibrationTaskSetPoint>(setPoints[1]);
            var points = RoundTrip(new List<CalibrationProbeSetPointDataBase> { new IndicationCalibrationProbeSetPointData(), new UserCalibrationProbeSetPointData() });
            Assert.IsType<IndicationCalibrationProbeSetPointData>(points[0]);
            Assert.IsType<UserCalibrationProbeSetPointData>(points[1]);
            var groups = RoundTrip(new List<CalibrationProbeSetPointSingleGroupDataBase> { new IndicationCalibrationProbeSetPointSingleGroupData(), new RTDUserCalibrationProbeSetPointSingleGroupData(), new TCUserCalibrationProbeSetPointSingleGroupData() });
            Assert.IsType<IndicationCalibrationProbeSetPointSingleGroupData>(groups[0]);
            Assert.IsType<RTDUserCalibrationProbeSetPointSingleGroupData>(groups[1]);
            Assert.IsType<TCUserCalibrationProbeSetPointSingleGroupData>(groups[2]);
            var profiles = RoundTrip(new List<CalibrationTaskProfileBase> { new IndicationCalibrationTaskProfile(), new UserCalibrationTaskProfile() });
            Assert.IsType<IndicationCalibrationTaskProfile>(profiles[0]);
            Assert.IsType<UserCalibrationTaskProfile>(profiles[1]);
        }

        [Fact]
        public void UnitsSurviveAndStillConvert()
        {
            // The unit read back is then used as the conversion target: 100 °C becomes 212 °F,
            // checked to 9 decimal places.
            var back = RoundTrip(new ReferenceJointParameter { Unit = Selbera.Domain.Thermology.TemperatureUnit.F, Correction = 0.5 });
            Assert.Equal(Selbera.Domain.Thermology.TemperatureUnit.F, back.Unit);
            Assert.Equal(212, Selbera.Domain.UnitConverter.Convert(100, Selbera.Domain.Thermology.TemperatureUnit.C, back.Unit), 9);
        }

        [Fact]
        public void UnknownDiscriminatorOfAbstractBaseFails()
        {
            // The JSON carries only a CollectionDataID whose value names no subclass.
            // Deserializing to the abstract base must then throw JsonSerializationException rather
            // than return null.
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<CollectionDataBase>("{\"CollectionDataID\":\"Nothing\"}"));
        }
    }
}
