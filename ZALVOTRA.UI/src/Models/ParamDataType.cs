/*
 * Enumerations for measurement settings: channel marks, stability criteria, pressure units, unit
 * systems, calculation and filtering methods, and measuring medium density. Each value is set
 * explicitly, so a member keeps its integer code even if members are reordered.
 */
namespace ZALVOTRA.Models
{
    public enum MeasureMark
    {
        /// <summary>
        /// P_CH1 to P_CH5 take 0 to 4 and TH_CH1 to TH_CH5 take 5 to 9, so each TH_CHn is P_CHn
        /// plus 5. P_CHVirtual follows at 10.
        /// </summary>
        P_CH1 = 0,
        P_CH2 = 1,
        P_CH3 = 2,
        P_CH4 = 3,
        P_CH5 = 4,
        TH_CH1 = 5,
        TH_CH2 = 6,
        TH_CH3 = 7,
        TH_CH4 = 8,
        TH_CH5 = 9,
        P_CHVirtual = 10
    };

    public enum StabilitySetting
    {
        RelativeError = 0,
        FluctuationValue = 1
    }

    /**压力度量单位的枚举*/
    public enum PressureUnit
    {
        Pa = 0,
        hPa = 1,
        KPa = 2,
        MPa = 3,
        mbar = 4,
        bar = 5,
        Psi = 6,
        mmHg = 7,
        cmHg = 8,
        mHg = 9,
        inHg = 10,
        mmH2O_4 = 11,
        mmH2O_20 = 12,
        mH2O_20 = 13,
        nH2O_20 = 14,
        kgf_m2 = 15,
        kgf_cm2 = 16,
        mtOrr = 17,
        torr = 18,
        atm = 19,
        lb_ft2 = 20,
        tsi = 21,
        /// <summary>
        /// USER1 to USER5 take codes 22 to 26, after the fixed units.
        /// </summary>
        USER1 = 22,
        USER2 = 23,
        USER3 = 24,
        USER4 = 25,
        USER5 = 26,
    }

    public enum SystemOfUnit
    {
        MetricSystem = 0,
        ImperialSystem = 1,
    }

    public enum CalculationMethod
    {
        Average = 0,
        Subtraction = 1,
    }

    public enum FilteringType
    {
        FirstOrderFiltering = 0,    //一阶滤波
        AverageFiltering = 1,       //平均滤波
    }

    //介质密度
    public enum MeasuringEndMediumDensity
    {
        Air = 0,  //空气
        Nitrogen = 1,  //氮气
        Custom = 2,  //自定义
    }
}
