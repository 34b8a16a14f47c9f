using PrinoTo.MetrologyBase.Conversions;
using Selbera.Domain.Formulae.Temperature.TCS;

namespace Metrology.Tests
{
    public class ThermocoupleTests
    {
        // NIST ITS-90 table values (mV, reference junction at 0 °C).
        [Theory]
        [InlineData("K", 100, 4.096)]
        [InlineData("K", -100, -3.554)]
        [InlineData("J", 100, 5.269)]
        [InlineData("T", 100, 4.279)]
        [InlineData("T", -100, -3.379)]
        [InlineData("E", 100, 6.319)]
        [InlineData("E", -100, -5.237)]
        [InlineData("N", 100, 2.774)]
        [InlineData("S", 100, 0.646)]
        [InlineData("S", 1500, 15.582)]
        [InlineData("R", 100, 0.647)]
        [InlineData("B", 1000, 4.834)]
        // G (ASTM E1751) and D (OMEGA, IPTS-68) by Newton; A and LR: GOST R 8.585-2001 table values.
        [InlineData("G", 1000, 14.392)]
        [InlineData("D", 1000, 18.226)]
        [InlineData("A", 2000, 29.186)]
        [InlineData("LR", 600, 49.108)]
        public void ReferenceFunctionMatchesTable(string type, double t, double mV)
        {
            TC tc = TC.GetTCByName(type);
            Assert.Equal(mV, tc.ConvertToElectrical(t), 3);
            // The inverse functions agree with the emf functions within 0.06 °C.
            Assert.InRange(tc.ConvertToTemperature(tc.ConvertToElectrical(t)), t - 0.06, t + 0.06);
        }

        [Fact]
        public void TypeCSolvedByNewton()
        {
            // ASTM E988: 37.066 mV at 2315 °C; the two polynomials meet at 630.615 °C.
            Assert.Equal(37.066, TC.C.ConvertToElectrical(2315), 2);
            Assert.Equal(1500, TC.C.ConvertToTemperature(TC.C.ConvertToElectrical(1500)), 6);
            Assert.True(double.IsNaN(TC.L.ConvertToElectrical(100)));
        }
    }
}
