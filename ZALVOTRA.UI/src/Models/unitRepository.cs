/*
 * Maps each pressure unit to a display label and a conversion factor, held in two static lookup
 * tables keyed by the same 27 units. The labels attach the reference temperature to mercury and
 * water column units, such as "mmHg@0℃". The factors are scaled so that Pa is 1: a value in
 * pascals multiplied by a unit's factor gives the value in that unit, and dividing by the factor
 * goes back to pascals. For example, 101325 Pa × 0.001 gives 101.325 kPa.
 */
using ZALVOTRA.Common;
using System.Collections.Generic;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// Both dictionaries are public, static and mutable, so any caller sees changes made by
    /// another. They must keep the same key set: a unit added to only one table makes the
    /// dictionary indexer throw KeyNotFoundException on the other. USER1 to USER5 have factor 1, so
    /// a pascal value converts to them unchanged unless the entry is replaced.
    /// </summary>
    public static class UnitRepository
    {
        // 压强单位
        public static Dictionary<PressureUnit, string> dicPressureUnits = new Dictionary<PressureUnit, string>()
        {
            {   PressureUnit.Pa , "Pa"  },
            {   PressureUnit.hPa , "hPa"  },
            {   PressureUnit.KPa , "kPa"  },
            {   PressureUnit.MPa , "MPa"  },
            {   PressureUnit.mbar , "mbar"  },
            {   PressureUnit.bar , "bar"  },
            {   PressureUnit.Psi , "Psi"  },
            {   PressureUnit.mmHg , "mmHg@0℃"  },
            {   PressureUnit.cmHg , "cmHg@0℃"  },
            {   PressureUnit.mHg , "mHg@0℃"  },
            {   PressureUnit.inHg , "inHg@0℃"  },
            {   PressureUnit.mmH2O_4 , "mmH2O@4℃"  },
            {   PressureUnit.mmH2O_20 , "mmH2O@20℃"  },
            {   PressureUnit.mH2O_20 , "mH2O@20℃"  },
            {   PressureUnit.nH2O_20 , "nH2O@20℃"  },
            {   PressureUnit.kgf_m2 , "kgf/m2"  },
            {   PressureUnit.kgf_cm2 , "kgf/cm2"  },
            {   PressureUnit.mtOrr , "mtOrr"  },
            {   PressureUnit.torr , "torr"  },
            {   PressureUnit.atm , "atm"  },
            {   PressureUnit.lb_ft2 , "lb/ft2"  },
            {   PressureUnit.tsi , "tsi"  },
            {   PressureUnit.USER1 , "USER1"  },
            {   PressureUnit.USER2 , "USER2"  },
            {   PressureUnit.USER3 , "USER3"  },
            {   PressureUnit.USER4 , "USER4"  },
            {   PressureUnit.USER5 , "USER5"  },
        };
        // 储存压强单位与转换乘数的对应关系
        public static Dictionary<PressureUnit, double> dicPressureUnitsConvert = new Dictionary<PressureUnit, double>()
        {
            {   PressureUnit.Pa , 1  },
            {   PressureUnit.hPa , 0.01  },
            {   PressureUnit.KPa , 0.001  },
            {   PressureUnit.MPa , 0.000001  },
            {   PressureUnit.mbar , 0.01  },
            {   PressureUnit.bar , 0.00001  },
            {   PressureUnit.Psi , 0.000145  },
            {   PressureUnit.mmHg , 0.0075006  },
            {   PressureUnit.cmHg , 0.00075006  },
            {   PressureUnit.mHg , 0.0000075006  },
            {   PressureUnit.inHg , 0.0002953  },
            {   PressureUnit.mmH2O_4 , 0.101972  },
            {   PressureUnit.mmH2O_20 , 0.1022  },
            {   PressureUnit.mH2O_20 , 0.0001022  },
            {   PressureUnit.nH2O_20 , 0.004022  },
            {   PressureUnit.kgf_m2 , 0.1019716  },
            {   PressureUnit.kgf_cm2 , 0.0000102  },
            {   PressureUnit.mtOrr , 7.5006  },
            {   PressureUnit.torr , 0.0075006  },
            {   PressureUnit.atm , 0.00000986923 },
            {   PressureUnit.lb_ft2 , 0.0208854  },
            {   PressureUnit.tsi , 1  },
            {   PressureUnit.USER1 , 1  },
            {   PressureUnit.USER2 , 1  },
            {   PressureUnit.USER3 , 1  },
            {   PressureUnit.USER4 , 1  },
            {   PressureUnit.USER5 , 1  },
        };
    }
}
