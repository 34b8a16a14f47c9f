using System;

namespace PrinoTo.MetrologyBase.Conversions
{
    /// <summary>
    /// Sub-type codes for temperature sensors, all in the 2000xxxx block. Codes 20000001–20019999
    /// are thermocouples and 20020000–20029999 are resistance thermometers. IsTc and IsRTD classify
    /// by these numeric ranges only, so a new code must fall in the right range to be classified.
    /// </summary>
    public class SubDUTTypeConstant
    {
        #region Cheap Metal TC (T_COPPER_NICKEL_TC)
        /// <summary>
        /// Noble-metal thermocouples S, R and B are numbered 2000000x.
        /// </summary>
        public const int T_NOBLE_METAL_TC_S = 20000001;
        public const int T_NOBLE_METAL_TC_R = 20000002;
        public const int T_NOBLE_METAL_TC_B = 20000003;
        /// <summary>
        /// Base-metal codes are 2001000x. The refractory and type U codes at 20011xxx also lie
        /// below 20020000, so IsTc returns true for all of them.
        /// </summary>
        public const int T_CHEAP_METAL_TC_K = 20010001;
        public const int T_CHEAP_METAL_TC_N = 20010002;
        public const int T_CHEAP_METAL_TC_E = 20010003;
        public const int T_CHEAP_METAL_TC_J = 20010004;
        public const int T_CHEAP_METAL_TC_T = 20010005;
        

        /// <summary>
        /// Refractory Metal Type A
        /// </summary>
        public const int T_CHEAP_METAL_TC_A = 20011001;
        /// <summary>
        /// Refractory Metal Type C
        /// </summary>
        public const int T_CHEAP_METAL_TC_C = 20011002;
        /// <summary>
        /// Refractory Metal Type D
        /// </summary>
        public const int T_CHEAP_METAL_TC_D = 20011003;
        /// <summary>
        /// Refractory Metal Type G
        /// </summary>
        public const int T_CHEAP_METAL_TC_G = 20011004;

        /// <summary>
        /// Refractory Metal Type L
        /// </summary>
        public const int T_CHEAP_METAL_TC_L = 20011005;

        /// <summary>
        /// Refractory Metal Type LR
        /// </summary>
        public const int T_CHEAP_METAL_TC_LR = 20011006;

        /// <summary>
        /// Copper Nickel Type U
        /// </summary>
        public const int T_CHEAP_METAL_TC_U = 20011007;
        #endregion
        #region RTD
        #region RTD (T_RTD)
        #region Platinum RTD (P100-385) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// <summary>
        /// Platinum RTD (P100-385)
        /// </summary>
        public const int T_RTD_PT100_385 = 20020000;
        /// <summary>
        /// Platinum RTD (P100-390) (A=3.90x10-3 ℃-1 ) A=3.9097e-3 ℃^-1 k=5.79e-07 ℃^-2  
        /// </summary>
        public const int T_RTD_PT100_390 = 20020010;
        /// <summary>
        /// Platinum RTD (P100-3910) (A=3.91e-3  ℃^-1 ) A=3.910e-3 ℃^-1 k=-5.8e-7 ℃^-2 
        /// </summary>
        public const int T_RTD_PT100_3910 = 20020020;
        /// <summary>
        /// Platinum RTD (P100-3911) (A=3.911e-3 ℃^-1 ) A=3.911e-3 ℃^-1 k=-5.8e-7 ℃^-2 
        /// </summary>
        public const int T_RTD_PT100_3911 = 20020025;
        /// <summary>
        /// Platinum RTD (P100-3916)  (A=3.916e-3 ℃^-1 ) A=3.9159e-3 ℃^-1 k=-5.87e-7 ℃^-2 
        /// </summary>
        public const int T_RTD_PT100_3916 = 20020030;
        /// <summary>
        /// Platinum RTD (P100-3926)  (A=3.926e-3 ℃^-1 ) A=3.9260e-3 ℃^-1 k=-5.87e-7 ℃^-2 
        /// </summary>
        public const int T_RTD_PT100_3926 = 20020040;
        /// <summary>
        /// Platinum RTD (P10-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT10 = 20021010;
        /// <summary>
        /// Platinum RTD (P25-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT25 = 20021015;
        /// <summary>
        /// Platinum RTD (P50-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT50 = 20021020;
        /// <summary>
        /// Platinum RTD (P200-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT200 = 20021030;
        /// <summary>
        /// Platinum RTD (P300-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT300 = 20021040;
        /// <summary>
        /// Platinum RTD (P400-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT400 = 20021050;
        /// <summary>
        /// Platinum RTD (P500-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT500 = 20021060;
        /// <summary>
        /// Platinum RTD (P1000-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT1000 = 20021070;
        /// <summary>
        /// Platinum RTD (P2000-391) (A=391.6e-6 ℃^-1  k=7.6e-8 ℃^-1 )
        /// </summary>
        public const int T_RTD_PT2000 = 20021080;
        #endregion
        #region Copper RTD (G_COPPER)
        /// <summary>
        /// Copper RTD (Cu50-427)  (A=4.27e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_CU50 = 20022010;
        /// <summary>
        /// Copper RTD (Cu100-427) (A=4.27e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_CU100 = 20022020;
        /// <summary>
        /// Copper RTD (Cu10-427)  (A=3.82e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_CU10 = 20022030;
        #endregion
        #region Nickel RTD (G_NICKEL)
        /// <summary>
        /// Nickel RTD (Ni100-617) (A=6.17e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_NI100_617 = 20023010;
        /// <summary>
        /// Nickel RTD (Ni100-618) (A=6.18e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_NI100_618 = 20023020;
        /// <summary>
        /// Nickel RTD (Ni120-672) (A=6.72e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_NI120_672 = 20023030;
        /// <summary>
        /// Nickel RTD (Ni1000-617) (A=6.17e-3 ℃^-1 k=0)
        /// </summary>
        public const int T_RTD_NI1000 = 20023040;
        #endregion
        /// <summary>
        /// Cross-reference value (CVD)  
        /// </summary>
        public const int T_RTD_CVD = 20029999;
        #endregion

        #endregion
        /// <summary>
        /// TSensor
        /// 20000001-20019999 TC
        /// 20020000-20029999 RTD
        /// </summary>
        /// <param name="duttypeId"></param>
        /// <returns></returns>
        public static bool IsTc(int duttypeId)
        {
            // 20000001 - 20019999 TC
            if (duttypeId > 20000000 && duttypeId < 20020000)
            {
                // Both bounds are exclusive, so 20000001 is the first thermocouple code and
                // 20019999 the last. For example, IsTc(20011007) is true and IsTc(20020000) is
                // false.
                return true;
            }
            else
            {
                // Every other value gives false, including 0, negatives and all RTD codes.
                return false;
            }
        }


        /// <summary>
        /// The lower bound is inclusive, so T_RTD_PT100_385 (20020000) counts as an RTD and
        /// T_RTD_CVD (20029999) is the last code accepted; 20030000 gives false. This range does
        /// not overlap IsTc's, so no code is both.
        /// </summary>
        public static bool IsRTD(int duttypeId)
        {

            // 20020000 - 20029999  RTD
            if (duttypeId >= 20020000 && duttypeId < 20030000)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
