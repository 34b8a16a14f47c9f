namespace ZALVOTRA.Helper
{
    /// <summary>
    /// Head-height correction values between metric (cm, kg/m³, m/s²) and imperial (in, lb/ft³,
    /// ft/s²) units.
    /// </summary>
    public static class HeadHeightUnitsHelper
    {
        private const double CmPerInch = 2.54;
        private const double KgPerM3PerLbPerFt3 = 16.018463;
        private const double MPerFoot = 0.3048;

        public static double ToBIHeight(double cm) => cm / CmPerInch;
        public static double ToSIHeight(double inch) => inch * CmPerInch;
        public static double ToBIDensity(double kgPerM3) => kgPerM3 / KgPerM3PerLbPerFt3;
        public static double ToSIDensity(double lbPerFt3) => lbPerFt3 * KgPerM3PerLbPerFt3;
        public static double ToBIGravity(double mPerS2) => mPerS2 / MPerFoot;
        public static double ToSIGravity(double ftPerS2) => ftPerS2 * MPerFoot;
    }
}
