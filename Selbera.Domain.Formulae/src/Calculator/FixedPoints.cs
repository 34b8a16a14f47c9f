namespace Selbera.Domain.Formulae.Calculator
{
    /// <summary>
    /// Fixed-point temperatures in degrees Celsius. AbsoluteZero is subtracted to convert Celsius
    /// to kelvin.
    /// </summary>
    public static class FixedPoints
    {
        /// <summary>
        /// triple point of water
        /// </summary>
        public const double TPW = 0.01;
        /// <summary>
        /// freezing point of Cu
        /// </summary>
        public const double Cu_FP = 1084.62;
        /// <summary>
        /// freezing point of Ag
        /// </summary>
        public const double Ag_FP = 961.78;
        /// <summary>
        /// freezing point of Al
        /// </summary>
        public const double Al_FP = 660.323;
        /// <summary>
        /// freezing point of Sb
        /// </summary>
        public const double Sb_FP = 630.63;
        /// <summary>
        /// freezing point of Zn
        /// </summary>
        public const double Zn_FP = 419.527;
        /// <summary>
        /// freezing point of Sn
        /// </summary>
        public const double Sn_FP = 231.928;
        /// <summary>
        /// freezing point of In
        /// </summary>
        public const double In_FP = 156.5985;
        /// <summary>
        /// triple point of Gallium
        /// </summary>
        public const double Ga_TP = 29.7646;
        /// <summary>
        /// triple point of Mercury
        /// </summary>
        public const double Hg_TP = -38.8344;
        /// <summary>
        /// triple point of Argon
        /// </summary>
        public const double Ar_TP = -189.3442;

        /// <summary>
        /// Subtracting this gives kelvin; e.g. 0.01 C minus -273.15 gives 273.16 K.
        /// </summary>
        public const double AbsoluteZero = -273.15;
    }
}
