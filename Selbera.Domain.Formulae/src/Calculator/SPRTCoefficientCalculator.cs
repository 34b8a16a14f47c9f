/*
 * Derives the calibration coefficients of a platinum resistance thermometer from resistances
 * measured at set temperatures, and estimates its self-heating. Each reading becomes a ratio W
 * against a triple-point resistance, and the gap W − Wr is fitted by an over-determined linear
 * system whose columns depend on the chosen low-range and high-range type; Wr is the reference
 * ratio GetWr gives for the set temperature. GetCoefficients divides every reading by one averaged
 * Rtp. GetFixedCoefficients instead pairs each reading with the triple-point readings around it in
 * the list, and GetZeroPowerFixedCoefficients first extrapolates two current series to zero
 * current and then defers to it. Every path returns the fitted values as ParamDescription entries
 * plus a new SPRT, and reports false when a requested fit fails or no triple-point data exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Formulae.Temperature.SPRTS;

namespace Selbera.Domain.Formulae.Calculator
{
    /// <summary>
    /// 铂电阻温度计参数计算器
    /// </summary>
    public class SPRTCoefficientCalculator
    {
        #region 公开方法
        /// <summary>
        /// 计算铂电阻系数
        /// </summary>
        /// <param name="allPoints">点值数组</param>
        /// <param name="rtpPointIndex">三相点索引</param>
        /// <param name="posPointIndex">正温区索引</param>
        /// <param name="negPointIndex">负温区索引</param>
        /// <param name="hrType">高温区类型</param>
        /// <param name="lrType">低温区类型</param>
        /// <param name="paramDes">参数信息</param>
        /// <param name="sprtSensor">温度传感器</param>
        /// <returns>计算成功True</returns>
        public static bool GetCoefficients(PointValue[] allPoints, int[] rtpPointIndex, int[] posPointIndex, int[] negPointIndex, SPRT_HR_Type hrType, SPRT_LR_Type lrType, out List<ParamDescription> paramDes, out SPRT sprtSensor)
        {
            // Each index array is resolved against allPoints in its own order. An index below zero
            // or past the end is skipped silently. A repeated index adds the same point twice, so
            // that point weighs double in the later fit.
            List<PointValue> rtpPoints = new List<PointValue>();
            for (int i = 0; i < rtpPointIndex.Length; i++)
            {
                if (rtpPointIndex[i] >= 0 && rtpPointIndex[i] < allPoints.Length)
                {
                    rtpPoints.Add(allPoints[rtpPointIndex[i]]);
                }
            }
            // Positive-range points pass the same bounds filter and keep their order. Order
            // matters because the fitting helpers stop at the first NaN entry.
            List<PointValue> posPoints = new List<PointValue>();
            for (int i = 0; i < posPointIndex.Length; i++)
            {
                if (posPointIndex[i] >= 0 && posPointIndex[i] < allPoints.Length)
                {
                    posPoints.Add(allPoints[posPointIndex[i]]);
                }
            }
            // An empty negPointIndex leaves negPoints empty, and a low-range fit that needs points
            // then reports false.
            List<PointValue> negPoints = new List<PointValue>();
            if (negPointIndex.Length > 0)
            {
                for (int i = 0; i < negPointIndex.Length; i++)
                {
                    if (negPointIndex[i] >= 0 && negPointIndex[i] < allPoints.Length)
                    {
                        negPoints.Add(allPoints[negPointIndex[i]]);
                    }
                }
            }
            // Delegates to the overload that takes point arrays, so both entry points share the
            // same Rtp averaging and fitting logic.
            return GetCoefficients(rtpPoints.ToArray(), posPoints.ToArray(), negPoints.ToArray(), hrType, lrType, out paramDes, out sprtSensor);
        }
        /// <summary>
        /// 计算铂电阻系数
        /// </summary>
        /// <param name="rtpPoints">三相点</param>
        /// <param name="posPoints">正温区</param>
        /// <param name="negPoints">负温区</param>
        /// <param name="hrType">高温区类型</param>
        /// <param name="lrType">低温区类型</param>
        /// <param name="paramDes">参数信息</param>
        /// <param name="sprtSensor">温度传感器</param>
        /// <returns>计算成功True</returns>
        public static bool GetCoefficients(PointValue[] rtpPoints, PointValue[] posPoints, PointValue[] negPoints, SPRT_HR_Type hrType, SPRT_LR_Type lrType, out List<ParamDescription> paramDes, out SPRT sprtSensor)
        {
            // Outputs are assigned first so that the early false return below still yields an
            // empty list and a null sensor.
            paramDes = new List<ParamDescription>();
            sprtSensor = null;
            // Without a triple-point reading there is no Rtp to form W ratios, so nothing is
            // fitted and no sensor is built.
            if (rtpPoints.Length > 0)
            {
                //计算Rtp
                double electricValue = 0;
                // Rtp is the mean of the triple-point readings, each divided by the reference
                // ratio for its own set temperature. A reading taken slightly off the triple point
                // is thus scaled back to it; for example, normalised values 25.5001 and 25.4999
                // give an Rtp of 25.5000.
                int count = 0;
                foreach (PointValue point in rtpPoints)
                {
                    electricValue += point.ElectricValue / (GetWr(point.SetTemperatureCelsius));
                    count++;
                }
                //Rtp
                double rtp = electricValue / count;

                // All coefficients start at zero. Any coefficient the selected range types do not
                // fit reaches the SPRT constructor as zero.
                double a4 = 0, b4 = 0, a = 0, b = 0, c = 0, d = 0, w660 = 0;
                //计算低温区参数
                double lMaxTemp = FixedPoints.TPW, hMaxTemp = FixedPoints.TPW;
                // r records success over both ranges. One failed fit makes the method return
                // false, yet the remaining coefficients are still computed and a sensor is still
                // built.
                bool r = true;
                //添加Rtp
                paramDes.Add(new ParamDescription("Rtp", rtp));
                // The low-range type picks the deviation form fitted to negPoints. On success the
                // lower range limit moves from the triple point to the fixed point that bounds
                // that form. Any other type adds nothing and leaves the limit at the triple point.
                switch (lrType)
                {
                    case SPRT_LR_Type.A4B4:
                        // Fits W − Wr = a4(W − 1) + b4(W − 1)ln W over at least two points.
                        if (GetNegPointsCoefficients(negPoints, rtp, out a4, out b4))
                        {
                            paramDes.Add(new ParamDescription("a4", a4));
                            paramDes.Add(new ParamDescription("b4", b4));
                            lMaxTemp = FixedPoints.Ar_TP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_LR_Type.A5B5:
                        // The A5B5 low range uses the quadratic form a(W − 1) + b(W − 1)². Its
                        // results are stored in the a4 and b4 variables, so the sensor receives
                        // them in the same constructor slots the A4B4 form uses, while the
                        // descriptions are labelled a5 and b5.
                        if (GetTwoPointsCoefficients(negPoints, rtp, out a4, out b4))
                        {
                            paramDes.Add(new ParamDescription("a5", a4));
                            paramDes.Add(new ParamDescription("b5", b4));
                            lMaxTemp = FixedPoints.Hg_TP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    default:
                        break;
                }
                //计算高温区参数
                switch (hrType)
                {
                    case SPRT_HR_Type.A6B6C6DW660_323:
                        // Fits the cubic form on points up to 665.323 °C and an extra d term on
                        // points above it. w660 is the ratio at which the cubic deviation
                        // reproduces the aluminium-point reference ratio; it is reported as W(Al)
                        // and passed to the sensor.
                        if (GetFourPointsCoefficients(posPoints, rtp, out a, out b, out c, out d, out w660))
                        {
                            paramDes.Add(new ParamDescription("a6", a));
                            paramDes.Add(new ParamDescription("b6", b));
                            paramDes.Add(new ParamDescription("c6", c));
                            paramDes.Add(new ParamDescription("d", d));
                            paramDes.Add(new ParamDescription("W(Al)", w660));
                            hMaxTemp = FixedPoints.Ag_FP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A7B7C7:
                        // The cubic fit also yields w660. It is not added to paramDes here but
                        // still reaches the SPRT constructor.
                        if (GetThreePointsCoefficients(posPoints, rtp, out a, out b, out c, out w660))
                        {
                            paramDes.Add(new ParamDescription("a7", a));
                            paramDes.Add(new ParamDescription("b7", b));
                            paramDes.Add(new ParamDescription("c7", c));
                            hMaxTemp = FixedPoints.Al_FP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A8B8:
                    case SPRT_HR_Type.A9B9:
                    case SPRT_HR_Type.A5B5:
                        // Three types share the quadratic two-coefficient fit and differ only in
                        // labels and upper limit. The branch below checks hrType again to choose
                        // between them.
                        if (GetTwoPointsCoefficients(posPoints, rtp, out a, out b))
                        {
                            if (hrType == SPRT_HR_Type.A8B8)
                            {
                                paramDes.Add(new ParamDescription("a8", a));
                                paramDes.Add(new ParamDescription("b8", b));
                                hMaxTemp = FixedPoints.Zn_FP;
                            }
                            else if (hrType == SPRT_HR_Type.A9B9)
                            {
                                paramDes.Add(new ParamDescription("a9", a));
                                paramDes.Add(new ParamDescription("b9", b));
                                hMaxTemp = FixedPoints.Sn_FP;
                            }
                            else
                            {
                                paramDes.Add(new ParamDescription("a5", a));
                                paramDes.Add(new ParamDescription("b5", b));
                                hMaxTemp = FixedPoints.Ga_TP;
                            }
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A10:
                    case SPRT_HR_Type.A11:
                        // Two single-coefficient types share the linear fit a(W − 1) and differ
                        // only in label and upper limit.
                        if (GetOnePointCoefficient(posPoints, rtp, out a))
                        {
                            if (hrType == SPRT_HR_Type.A10)
                            {
                                paramDes.Add(new ParamDescription("a10", a));
                                hMaxTemp = FixedPoints.In_FP;
                            }
                            else
                            {
                                paramDes.Add(new ParamDescription("a11", a));
                                hMaxTemp = FixedPoints.Ga_TP;
                            }
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    default:
                        break;
                }
                #region 生成温度传感器
                // The sensor is created even when r is false. A caller that ignores the return
                // value therefore gets a sensor holding zeros for the coefficients that failed.
                // The string arguments are left empty.
                sprtSensor = new SPRT(string.Empty, string.Empty, string.Empty, string.Empty,1001, lMaxTemp, hMaxTemp, rtp, w660, a, b, c, d, a4, b4, lrType, hrType);
                #endregion
                return r;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 计算固定点系数
        /// </summary>
        /// <param name="allPoints">点值数组</param>
        /// <param name="rtpPIndex">三相点索引</param>
        /// <param name="posPIndex">正温区索引</param>
        /// <param name="negPIndex">负温区索引</param>
        /// <param name="hrType">高温区类型</param>
        /// <param name="lrType">低温区类型</param>
        /// <param name="paramDes">参数</param>
        /// <param name="paramWDes">W参数</param>
        /// <param name="sprtSensor">温度传感器</param>
        /// <returns>计算成功True</returns>
        public static bool GetFixedCoefficients(PointValue[] allPoints, List<int> rtpPIndex, List<int> posPIndex, List<int> negPIndex, 
            SPRT_HR_Type hrType, SPRT_LR_Type lrType, out List<ParamDescription> paramDes, out List<ParamDescription> paramWDes, 
            out SPRT sprtSensor)
        {
            // Outputs are set before the guard, so an empty triple-point index list returns false
            // with empty lists and a null sensor.
            paramDes = new List<ParamDescription>();
            paramWDes = new List<ParamDescription>();
            sprtSensor = null;
            if (rtpPIndex.Count > 0)
            {
                //计算Rtp
                double electricValue = 0;
                // Same normalised average as in GetCoefficients, but the bounds check sits inside
                // the loop and only in-range indices are counted.
                int count = 0;
                foreach (int index in rtpPIndex)
                {
                    if (index >= 0 && index < allPoints.Length)
                    {
                        var point = allPoints[index];
                        electricValue += point.ElectricValue / (GetWr(point.SetTemperatureCelsius));
                        count++;
                    }
                }
                //Rtp
                double rtp = electricValue / count;

                // Here rtp goes only to the SPRT constructor and is not added to paramDes. The
                // fits below use each point's own Wt ratio instead of this average.
                double a4 = 0, b4 = 0, a = 0, b = 0, c = 0, d = 0, w660 = 0;
                //计算低温区参数
                double lMaxTemp = FixedPoints.TPW, hMaxTemp = FixedPoints.TPW;
                bool r = true;

                //生成匹配集合
                Dictionary<int, SetTestPointValue> setTest = new Dictionary<int, SetTestPointValue>();

                // The bracketing strategy depends on how many triple-point indices were given: one
                // gives Single, two give Dual. Three or more start as Around and may turn into
                // After below.
                SprtFixedRtpMethod method = SprtFixedRtpMethod.Around;
                if (rtpPIndex.Count == 1)
                {
                    method = SprtFixedRtpMethod.Single;
                }
                else if (rtpPIndex.Count == 2)
                {
                    method = SprtFixedRtpMethod.Dual;
                }

                // defaultIndex becomes the first non-triple-point index after 0 only when index 0
                // is itself a triple point; otherwise it stays 0. For example, triple-point
                // indices [0, 4, 8] over ten points give 1, while [3, 6, 9] give 0.
                int defaultIndex = 0;
                if (rtpPIndex.Contains(0))
                {
                    for (int i = 1; i < allPoints.Length; i++)
                    {
                        if (!rtpPIndex.Contains(i))
                        {
                            defaultIndex = i;
                            break;
                        }
                    }
                }
                // With three or more triple points, Around is kept only when the list contains
                // index 0 and some later point is not a triple point. Indices [3, 6, 9] therefore
                // switch to After, where each point uses just the next triple point.
                if (defaultIndex == 0 && method != SprtFixedRtpMethod.Single && method != SprtFixedRtpMethod.Dual)
                {
                    method = SprtFixedRtpMethod.After;
                }

                // Every point that is not itself a triple point gets a SetTestPointValue keyed by
                // its index in allPoints. The two triple-point readings it receives are averaged
                // in Wt.
                for (int i = 0; i < allPoints.Length; i++)
                {
                    if (rtpPIndex.Contains(i))
                        continue;
                    switch (method)
                    {
                        case SprtFixedRtpMethod.Single:
                            // Single passes the only triple point twice, so Wt is the reading
                            // divided by that one normalised value.
                            setTest[i] = new SetTestPointValue(allPoints[i], allPoints[rtpPIndex[0]], allPoints[rtpPIndex[0]]);
                            break;
                        case SprtFixedRtpMethod.Dual:
                            // Dual uses the first and second list entries for every point,
                            // wherever the point lies relative to them.
                            setTest[i] = new SetTestPointValue(allPoints[i], allPoints[rtpPIndex[0]], allPoints[rtpPIndex[1]]);
                            break;
                        case SprtFixedRtpMethod.After:
                            // FindIndex returns the list position of the first entry greater than
                            // i. That is the nearest following triple point only if the list is
                            // ascending. With [3, 6, 9], point 4 uses 6, and point 10 uses 9
                            // through the fallback below.
                            var si = rtpPIndex.FindIndex(x => x > i);
                            if (si < 0)
                            {
                                // Points after the last triple point fall back to the last list
                                // entry for both slots.
                                int defaultIndexV = rtpPIndex.Last();
                                setTest[i] = new SetTestPointValue(allPoints[i], allPoints[defaultIndexV], allPoints[defaultIndexV]);
                            }
                            else
                            {
                                setTest[i] = new SetTestPointValue(allPoints[i], allPoints[rtpPIndex[si]], allPoints[rtpPIndex[si]]);
                            }
                            break;
                        default:
                            // maxV is a point index, the largest triple-point index below i, while
                            // minV is a position in rtpPIndex. With [0, 4, 8], point 5 is
                            // bracketed by points 4 and 8, and point 9 by point 8 alone.
                            int maxV = FindMaxValueInLessThanX(rtpPIndex, i);
                            int minV = rtpPIndex.FindIndex(x => x > i);
                            if (minV < 0)
                            {
                                // No later triple point exists, so the preceding one is used on
                                // both sides.
                                setTest[i] = new SetTestPointValue(allPoints[i], allPoints[maxV], allPoints[maxV]);
                            }
                            else
                            {
                                setTest[i] = new SetTestPointValue(allPoints[i], allPoints[maxV], allPoints[rtpPIndex[minV]]);
                            }
                            break;
                    }
                }
                //生成正负温区数组
                List<SetTestPointValue> posSetTest = new List<SetTestPointValue>();
                List<SetTestPointValue> negSetTest = new List<SetTestPointValue>();
                // Only range indices that received an entry above are kept, so indices naming a
                // triple point or lying outside allPoints are dropped. A point listed in both
                // ranges shares one SetTestPointValue object.
                foreach (int i in posPIndex)
                {
                    if (setTest.ContainsKey(i))
                    {
                        posSetTest.Add(setTest[i]);
                    }
                }
                // Negative indices are gathered the same way. Both lists then feed the W table,
                // which is written to paramWDes before any fit runs, so it is filled even when a
                // fit later fails.
                foreach (int i in negPIndex)
                {
                    if (setTest.ContainsKey(i))
                    {
                        negSetTest.Add(setTest[i]);
                    }
                }
                //记录w参数
                GetDecrementWInfos(posSetTest, negSetTest, out paramWDes);

                #region 计算低温区参数
                // Mirrors the low-range switch of GetCoefficients but passes the SetTestPointValue
                // list, so each point's W comes from its own bracketing triple points.
                switch (lrType)
                {
                    case SPRT_LR_Type.A4B4:
                        // Fits a4 and b4 to the Wt values with the logarithmic form.
                        if (GetNegPointsCoefficients(negSetTest, out a4, out b4))
                        {
                            paramDes.Add(new ParamDescription("a4", a4));
                            paramDes.Add(new ParamDescription("b4", b4));
                            lMaxTemp = FixedPoints.Ar_TP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_LR_Type.A5B5:
                        // As in GetCoefficients, the A5B5 low-range results land in a4 and b4 but
                        // are labelled a5 and b5.
                        if (GetTwoPointsCoefficients(negSetTest, out a4, out b4))
                        {
                            paramDes.Add(new ParamDescription("a5", a4));
                            paramDes.Add(new ParamDescription("b5", b4));
                            lMaxTemp = FixedPoints.Hg_TP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    default:
                        break;
                }
                #endregion

                #region 计算高温区参数
                // The high-range types map to fits and upper limits exactly as in GetCoefficients;
                // only the source of W differs.
                switch (hrType)
                {
                    case SPRT_HR_Type.A6B6C6DW660_323:
                        // Splits posSetTest at 665.323 °C and needs at least three points at or
                        // below the split and one above it.
                        if (GetFourPointsCoefficients(posSetTest, out a, out b, out c, out d, out w660))
                        {
                            paramDes.Add(new ParamDescription("a6", a));
                            paramDes.Add(new ParamDescription("b6", b));
                            paramDes.Add(new ParamDescription("c6", c));
                            paramDes.Add(new ParamDescription("d", d));
                            paramDes.Add(new ParamDescription("W(Al)", w660));
                            hMaxTemp = FixedPoints.Ag_FP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A7B7C7:
                        // w660 is computed here as well, but only the A6B6C6 path reports it in
                        // paramDes.
                        if (GetThreePointsCoefficients(posSetTest, out a, out b, out c, out w660))
                        {
                            paramDes.Add(new ParamDescription("a7", a));
                            paramDes.Add(new ParamDescription("b7", b));
                            paramDes.Add(new ParamDescription("c7", c));
                            hMaxTemp = FixedPoints.Al_FP;
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A8B8:
                    case SPRT_HR_Type.A9B9:
                    case SPRT_HR_Type.A5B5:
                        // The three two-coefficient types share one fit; labels and the upper
                        // limit come from hrType.
                        if (GetTwoPointsCoefficients(posSetTest, out a, out b))
                        {
                            if (hrType == SPRT_HR_Type.A8B8)
                            {
                                paramDes.Add(new ParamDescription("a8", a));
                                paramDes.Add(new ParamDescription("b8", b));
                                hMaxTemp = FixedPoints.Zn_FP;
                            }
                            else if (hrType == SPRT_HR_Type.A9B9)
                            {
                                paramDes.Add(new ParamDescription("a9", a));
                                paramDes.Add(new ParamDescription("b9", b));
                                hMaxTemp = FixedPoints.Sn_FP;
                            }
                            else
                            {
                                paramDes.Add(new ParamDescription("a5", a));
                                paramDes.Add(new ParamDescription("b5", b));
                                hMaxTemp = FixedPoints.Ga_TP;
                            }
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    case SPRT_HR_Type.A10:
                    case SPRT_HR_Type.A11:
                        // A10 and A11 both fit only the linear term.
                        if (GetOnePointCoefficient(posSetTest, out a))
                        {
                            if (hrType == SPRT_HR_Type.A10)
                            {
                                paramDes.Add(new ParamDescription("a10", a));
                                hMaxTemp = FixedPoints.In_FP;
                            }
                            else
                            {
                                paramDes.Add(new ParamDescription("a11", a));
                                hMaxTemp = FixedPoints.Ga_TP;
                            }
                        }
                        else
                        {
                            r = false;
                        }
                        break;
                    default:
                        break;
                }

                #endregion

                #region 生成温度传感器
                // Built even when a fit failed, using the normalised triple-point average computed
                // above as rtp.
                sprtSensor = new SPRT(string.Empty, string.Empty, string.Empty, string.Empty,1001, lMaxTemp, hMaxTemp, rtp, w660, a, b, c, d, a4, b4, lrType, hrType);
                #endregion
                // Returns false if either range fit failed; paramWDes is filled either way.
                return r;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 零功率计算铂电阻系数
        /// </summary>
        /// <param name="pointsAt1mA">0.99999电流点值数组</param>
        /// <param name="pointsAtRoot2mA">1.41421电流点值数组</param>
        /// <param name="rtpPointIndex">三相点索引</param>
        /// <param name="posPointIndex">正温区索引</param>
        /// <param name="negPointIndex">负温区索引</param>
        /// <param name="hrType">高温区类型</param>
        /// <param name="lrType">低温区类型</param>
        /// <param name="paramDes">参数信息</param>
        /// <param name="sprtSensor">温度传感器</param>
        /// <returns>计算成功True</returns>
        public static bool GetZeroPowerFixedCoefficients(PointValue[] pointsAt1mA, PointValue[] pointsAtRoot2mA, List<int> rtpPointIndex, List<int> posPointIndex, List<int> negPointIndex, SPRT_HR_Type hrType, SPRT_LR_Type lrType, out List<ParamDescription> paramDes,out List<ParamDescription> paramWDes, out SPRT sprtSensor)
        {
            PointValue[] points;
            // The two current series are merged point by point into zero-current readings. The
            // index lists then refer to positions in that merged array, which has the same length
            // and order as pointsAt1mA.
            if (GetZeroPowerPoints(pointsAt1mA, pointsAtRoot2mA, out points))
            {
                return GetFixedCoefficients(points, rtpPointIndex, posPointIndex, negPointIndex, hrType, lrType, out paramDes,out paramWDes,out sprtSensor);
            }
            else
            {
                // A length mismatch yields false with empty outputs and a null sensor, matching
                // what GetFixedCoefficients returns for an empty triple-point list.
                paramDes = new List<ParamDescription>();
                paramWDes = new List<ParamDescription>();
                sprtSensor = null;
                return false;
            }
        }

        /// <summary>
        /// 计算自发热
        /// </summary>
        /// <param name="pRtp"></param>
        /// <param name="pRtpRoot"></param>
        /// <returns></returns>
        public static double GetSelfHeatCelsius(PointValue pRtp, PointValue pRtpRoot)
        {
            // Both triple-point readings are normalised with the same ratio used for Rtp, so a
            // small difference in set temperature is not counted as self-heating.
            double wrRtp = pRtp.ElectricValue / GetWr(pRtp.SetTemperatureCelsius);
            double wrRtpRoot = pRtpRoot.ElectricValue / GetWr(pRtpRoot.SetTemperatureCelsius);
            // A central difference from 0.009 to 0.011 °C approximates the slope of the reference
            // ratio around 0.01 °C, in ratio units per degree.
            double deltaRDelatT = (GetWr(0.011) - GetWr(0.009000000000000001)) / 0.002;
            // The relative rise of the pRtpRoot reading over the pRtp reading, divided by that
            // slope, gives the temperature rise in degrees. For example, a relative rise of 2e-5
            // over a slope of 0.004 per degree gives 0.005. Swapping the arguments flips the sign.
            double tResult = (wrRtpRoot - wrRtp) / wrRtp / deltaRDelatT;
            return tResult;
        }

        /// <summary>
        /// 计算自发热
        /// </summary>
        /// <param name="psRtp"></param>
        /// <param name="psRtpRoot"></param>
        /// <returns></returns>
        public static double GetSelfHeatMilliKelvin(PointValue[] psRtp, PointValue[] psRtpRoot)
        {
            // Each array is averaged separately after normalisation, so the two arrays may differ
            // in length.
            double wrSumRtp = 0;
            double wrSumRtpRoot = 0;
            foreach (PointValue pRtp in psRtp)
            {
                wrSumRtp += pRtp.ElectricValue / GetWr(pRtp.SetTemperatureCelsius);
            }
            foreach (PointValue pRtpRoot in psRtpRoot)
            {
                wrSumRtpRoot += pRtpRoot.ElectricValue / GetWr(pRtpRoot.SetTemperatureCelsius);
            }
            double wrRtp = wrSumRtp / psRtp.Length;
            double wrRtpRoot = wrSumRtpRoot / psRtpRoot.Length;
            // Same slope as in GetSelfHeatCelsius; the result is scaled to millikelvin.
            double deltaRDelatT = (GetWr(0.011) - GetWr(0.009000000000000001)) / 0.002;
            // With the relative rise 2e-5 and slope 0.004 of the earlier example, this returns 5.
            double tResult = (wrRtpRoot - wrRtp) / wrRtp/ deltaRDelatT * 1000;
            return tResult;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 查找小于index的最大值
        /// </summary>
        /// <param name="points"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static int FindMaxValueInLessThanX(List<int> points, int index)
        {
            // Scans every entry, so the list need not be sorted; for [0, 4, 8] and index 5 the
            // result is 4.
            if (points.Count > 0)
            {
                int maxValue = -1;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i] < index && points[i] > maxValue)
                    {
                        maxValue = points[i];
                    }
                }
                // maxValue stays -1 when no entry lies below index. The first entry is then
                // returned, so a point before every triple point is bracketed by the first list
                // entry.
                if (maxValue >= 0)
                {
                    return maxValue;
                }
                return points[0];
            }
            else
            {
                // An empty list yields index 0. GetFixedCoefficients does not reach this case,
                // because Around needs at least three triple-point indices.
                return 0;
            }
        }
        /// <summary>
        /// 记录降低W的信息
        /// </summary>
        /// <param name="posSetTest"></param>
        /// <param name="negSetTest"></param>
        /// <param name="wDes"></param>
        private static void GetDecrementWInfos(List<SetTestPointValue> posSetTest, List<SetTestPointValue> negSetTest, out List<ParamDescription> wDes)
        {
            // Builds the W table returned to the caller: one entry per distinct point, sorted by
            // set temperature from highest to lowest.
            wDes = new List<ParamDescription>();
            List<SetTestPointValue> posAndNegPoints = new List<SetTestPointValue>();
            posAndNegPoints.AddRange(posSetTest);
            foreach (var p in negSetTest)
            {
                // Contains compares references, because SetTestPointValue does not override
                // Equals. An index listed in both ranges maps to the same dictionary object and is
                // kept once.
                if (!posAndNegPoints.Contains(p))
                {
                    posAndNegPoints.Add(p);
                }
            }
            // The negated comparison sorts in descending order, so set temperatures 200, 100 and
            // −50 are listed in that order.
            posAndNegPoints.Sort((x, y) => -x.SetTemperature.CompareTo(y.SetTemperature));
            foreach (var p in posAndNegPoints)
            {
                // Each label embeds the set temperature with default number formatting, and the
                // value is that point's Wt.
                wDes.Add(new ParamDescription(string.Format("W({0}℃)", p.SetTemperature), p.Wt));
            }
        }

        /// <summary>
        /// a4,b4计算点不少于2个
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a4"></param>
        /// <param name="b4"></param>
        /// <returns></returns>
        private static bool GetNegPointsCoefficients(List<SetTestPointValue> points, out double a4, out double b4)
        {
            // Fits W − Wr = a4(W − 1) + b4(W − 1)ln W with one row per point. W is the point's Wt
            // and Wr is the reference ratio at its set temperature.
            a4 = 0;
            b4 = 0;
            List<SetTestPointValue> validPoints = new List<SetTestPointValue>();
            // Points are taken in order until the first NaN in set temperature or Wt. That point
            // and every later one are ignored, so [valid, NaN, valid] leaves one point and fails
            // the two-point minimum.
            foreach (SetTestPointValue point in points)
            {
                if (double.IsNaN(point.SetTemperature) || double.IsNaN(point.Wt))
                {
                    break;
                }
                validPoints.Add(point);
            }
            // Two unknowns need at least two rows; more rows make the system over-determined, and
            // it is solved as such.
            if (validPoints.Count < 2)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 2];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperature);
                double measurePoint = validPoints[i].Wt;
                aCoefficients[i, 0] = measurePoint - 1;
                // Math.Log needs W > 0. At W = 1 both columns are zero, so that row adds no
                // information.
                aCoefficients[i, 1] = (measurePoint - 1) * Math.Log(measurePoint);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[2];
            // A failure reported by the solver becomes false, with the coefficients left at zero.
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a4 = result[0];
                b4 = result[1];
                return true;
            }
            return false;
        }

        /// <summary>
        /// a,b计算点不少于1个
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private static bool GetOnePointCoefficient(List<SetTestPointValue> points, out double a)
        {
            // Single-coefficient fit of W − Wr = a(W − 1); one valid point is enough.
            a = 0;
            List<SetTestPointValue> validPoints = new List<SetTestPointValue>();
            foreach (SetTestPointValue point in points)
            {
                if (double.IsNaN(point.SetTemperature) || double.IsNaN(point.Wt))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 1)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 1];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperature);
                double measurePoint = validPoints[i].Wt;
                aCoefficients[i, 0] = measurePoint - 1;
                // For instance, W = 1.2 and Wr = 1.19995 give the row 0.2·a = 0.00005, so a =
                // 0.00025 when it is the only point.
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[1];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a = result[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 计算12345计算点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a5"></param>
        /// <param name="b5"></param>
        /// <returns></returns>
        private static bool GetTwoPointsCoefficients(List<SetTestPointValue> points, out double a5, out double b5)
        {
            // Quadratic fit W − Wr = a(W − 1) + b(W − 1)², shared by the A5B5, A8B8 and A9B9
            // selections.
            a5 = 0;
            b5 = 0;
            List<SetTestPointValue> validPoints = new List<SetTestPointValue>();
            foreach (SetTestPointValue point in points)
            {
                if (double.IsNaN(point.SetTemperature) || double.IsNaN(point.Wt))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 2)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 2];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperature);
                double measurePoint = validPoints[i].Wt;
                aCoefficients[i, 0] = measurePoint - 1;
                // With W = 1.2 this row reads 0.2a + 0.04b = W − Wr.
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[2];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a5 = result[0];
                b5 = result[1];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 计算9876计算点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a7"></param>
        /// <param name="b7"></param>
        /// <param name="c7"></param>
        /// <param name="w660"></param>
        /// <returns></returns>
        private static bool GetThreePointsCoefficients(List<SetTestPointValue> points, out double a7, out double b7, out double c7, out double w660)
        {
            // Cubic fit W − Wr = a(W − 1) + b(W − 1)² + c(W − 1)³ over at least three points,
            // followed by solving for w660.
            a7 = 0;
            b7 = 0;
            c7 = 0;
            w660 = 0;
            List<SetTestPointValue> validPoints = new List<SetTestPointValue>();
            foreach (SetTestPointValue point in points)
            {
                if (double.IsNaN(point.SetTemperature) || double.IsNaN(point.Wt))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 3)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 3];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperature);
                double measurePoint = validPoints[i].Wt;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                aCoefficients[i, 2] = Math.Pow((measurePoint - 1), 3);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[3];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a7 = result[0];
                b7 = result[1];
                c7 = result[2];
                double a = a7, b = b7, c = c7;

                //求wr660
                double wrAl = GetWr(FixedPoints.Al_FP);
                // fx is zero where x − Wr(Al) equals the fitted cubic deviation at x, that is,
                // where the thermometer's W maps onto the aluminium-point reference ratio. dx is
                // its derivative with respect to x.
                Func<double, double> fx = x => a * (x - 1) + b * Math.Pow((x - 1), 2) + c * Math.Pow((x - 1), 3) + wrAl - x;
                Func<double, double> dx = x => a + 2 * b * (x - 1) + 3 * c * Math.Pow((x - 1), 2) - 1;
                int iterCount;
                // The solver receives wrAl first, then 5000, 1e-9 and the two functions. Its
                // iteration count is discarded, and its result is returned as w660 without further
                // checks.
                w660 = NonlinearEquation.NewtonIterativeMethod(wrAl, 5000, 0.000000001, out iterCount, fx, dx);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 计算7个点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a6"></param>
        /// <param name="b6"></param>
        /// <param name="c6"></param>
        /// <param name="w660"></param>
        /// <returns></returns>
        private static bool GetFourPointsCoefficients(List<SetTestPointValue> points, out double a6, out double b6, out double c6, out double d,out double w660)
        {
            // Same cubic fit as above, plus a correction d(W − w660)² fitted only on points above
            // 665.323 °C.
            a6 = 0;
            b6 = 0;
            c6 = 0;
            d = 0;
            w660 = 0;
            List<SetTestPointValue> validPoints = new List<SetTestPointValue>();
            List<SetTestPointValue> posPoints = new List<SetTestPointValue>();
            List<SetTestPointValue> negPoints = new List<SetTestPointValue>();
            foreach (SetTestPointValue point in points)
            {
                if (double.IsNaN(point.SetTemperature) || double.IsNaN(point.Wt))
                {
                    break;
                }
                // Points at or below 665.323 °C go to posPoints for the cubic fit; those above go
                // to negPoints for the d term.
                if (point.SetTemperature <= 665.323)
                {
                    posPoints.Add(point);
                }
                else
                {
                    negPoints.Add(point);
                }
                validPoints.Add(point);
            }
            // Three cubic unknowns need at least three points at or below the split, and d needs
            // at least one point above it.
            if (posPoints.Count < 3 || negPoints.Count < 1)
            {
                return false;
            }
            double[,] aCoefficients = new double[posPoints.Count, 3];
            double[] yCoefficients = new double[posPoints.Count];
            for (int i = 0; i < posPoints.Count; i++)
            {
                double wv = GetWr(posPoints[i].SetTemperature);
                double measurePoint = posPoints[i].Wt;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                aCoefficients[i, 2] = Math.Pow((measurePoint - 1), 3);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[3];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a6 = result[0];
                b6 = result[1];
                c6 = result[2];
                double a = a6, b = b6, c = c6;
                //求wr660
                double wrAl = GetWr(FixedPoints.Al_FP);
                Func<double, double> fx = x => a * (x - 1) + b * Math.Pow((x - 1), 2) + c * Math.Pow((x - 1), 3) + wrAl - x;
                Func<double, double> dx = x => a + 2 * b * (x - 1) + 3 * c * Math.Pow((x - 1), 2) - 1;
                int iterCount;
                // w660 must be known before d, because the d rows use (W − w660)².
                w660 = NonlinearEquation.NewtonIterativeMethod(wrAl, 5000, 0.000000001, out iterCount,fx,dx);
                //求d
                double[,] dCoefficients = new double[negPoints.Count, 1];
                double[] yDCoefficients = new double[negPoints.Count];
                for (int i = 0; i < negPoints.Count; i++)
                {
                    double wv = GetWr(negPoints[i].SetTemperature);
                    double measurePoint = negPoints[i].Wt;
                    // Each row takes what the cubic leaves unexplained, W − Wr − cubic(W), and
                    // fits it with d·(W − w660)².
                    dCoefficients[i, 0] = Math.Pow((measurePoint - w660), 2);
                    yDCoefficients[i] = measurePoint - wv - (a6 * (measurePoint - 1) + b6 * Math.Pow((measurePoint - 1), 2) + c6 * Math.Pow((measurePoint - 1), 3));
                }
                double[] rVal = new double[1];
                // A single-column system; with only one point above the split, d is that residual
                // divided by (W − w660)².
                if (Matrix.ResolveOverdeterminedEquations(dCoefficients, yDCoefficients, out rVal))
                {
                    d = rVal[0];
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取零功率点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="pointsRoot"></param>
        /// <param name="pointsAt0mA"></param>
        /// <returns></returns>
        private static bool GetZeroPowerPoints(PointValue[] points,PointValue[] pointsRoot, out PointValue[] pointsAt0mA)
        {
            //零功率定义：I=0，利用推到公式计算
            pointsAt0mA = new PointValue[points.Length];
            // Pairs are matched by position, so both arrays must list the same points in the same
            // order. The output array is allocated before this check.
            if (points.Length != pointsRoot.Length)
                return false;
            for (int i = 0; i < points.Length; i++)
            {
                // R0 = 2·R1 − R2', where R2' is the higher-current reading rescaled by the ratio
                // of reference values to the first reading's set temperature. Self-heating grows
                // with the square of the current, so a current √2 times larger doubles the rise,
                // and linear extrapolation to zero power gives this formula. For example, R1 =
                // 100.010 and R2 = 100.020 at the same set temperature give R0 = 100.000.
                pointsAt0mA[i] = new PointValue { SetTemperatureCelsius = points[i].SetTemperatureCelsius, ElectricValue = 2 * points[i].ElectricValue - pointsRoot[i].ElectricValue / GetWr(pointsRoot[i].SetTemperatureCelsius) * GetWr(points[i].SetTemperatureCelsius) };
            }
            return true;
        }

        /// <summary>
        /// a4,b4计算点不少于2个
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rtp"></param>
        /// <param name="a4"></param>
        /// <param name="b4"></param>
        /// <returns></returns>
        private static bool GetNegPointsCoefficients(PointValue[] points, double rtp, out double a4, out double b4)
        {
            // Array version of the logarithmic fit. W is each reading divided by the shared rtp
            // rather than a per-point bracketed ratio.
            a4 = 0;
            b4 = 0;
            List<PointValue> validPoints = new List<PointValue>();
            // Stops at the first NaN in set temperature or reading; later points are dropped.
            foreach (PointValue point in points)
            {
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 2)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 2];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperatureCelsius);
                // A reading of 25.5 with rtp 25.0 gives W = 1.02; rtp must be non-zero.
                double measurePoint = validPoints[i].ElectricValue / rtp;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = (measurePoint - 1) * Math.Log(measurePoint);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[2];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a4 = result[0];
                b4 = result[1];
                return true;
            }
            return false;
        }

        /// <summary>
        /// a,b计算点不少于1个
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rtp"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private static bool GetOnePointCoefficient(PointValue[] points, double rtp, out double a)
        {
            // Linear single-coefficient fit using reading / rtp as W; one point suffices.
            a = 0;
            List<PointValue> validPoints = new List<PointValue>();
            foreach (PointValue point in points)
            {
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 1)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 1];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperatureCelsius);
                double measurePoint = validPoints[i].ElectricValue / rtp;
                aCoefficients[i, 0] = measurePoint - 1;
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[1];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a = result[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 计算12345计算点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rtp"></param>
        /// <param name="a5"></param>
        /// <param name="b5"></param>
        /// <returns></returns>
        private static bool GetTwoPointsCoefficients(PointValue[] points, double rtp, out double a5, out double b5)
        {
            // Quadratic fit using reading / rtp as W; at least two points are needed before the
            // first NaN.
            a5 = 0;
            b5 = 0;
            List<PointValue> validPoints = new List<PointValue>();
            foreach (PointValue point in points)
            {
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 2)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 2];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperatureCelsius);
                double measurePoint = validPoints[i].ElectricValue / rtp;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[2];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a5 = result[0];
                b5 = result[1];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 计算9876计算点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rtp"></param>
        /// <param name="a7"></param>
        /// <param name="b7"></param>
        /// <param name="c7"></param>
        /// <param name="w660"></param>
        /// <returns></returns>
        private static bool GetThreePointsCoefficients(PointValue[] points, double rtp, out double a7, out double b7, out double c7, out double w660)
        {
            // Cubic fit using reading / rtp as W, then w660 from the same Newton set-up as the
            // SetTestPointValue version.
            a7 = 0;
            b7 = 0;
            c7 = 0;
            w660 = 0;
            List<PointValue> validPoints = new List<PointValue>();
            foreach (PointValue point in points)
            {
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                {
                    break;
                }
                validPoints.Add(point);
            }
            if (validPoints.Count < 3)
            {
                return false;
            }
            double[,] aCoefficients = new double[validPoints.Count, 3];
            double[] yCoefficients = new double[validPoints.Count];
            for (int i = 0; i < validPoints.Count; i++)
            {
                double wv = GetWr(validPoints[i].SetTemperatureCelsius);
                double measurePoint = validPoints[i].ElectricValue / rtp;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                aCoefficients[i, 2] = Math.Pow((measurePoint - 1), 3);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[3];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a7 = result[0];
                b7 = result[1];
                c7 = result[2];
                double a = a7, b = b7, c = c7;
                //求wr660
                double wrAl = GetWr(FixedPoints.Al_FP);
                // fx and dx match the other cubic fit, so both paths give the same w660 for the
                // same coefficients.
                Func<double, double> fx = x => a * (x - 1) + b * Math.Pow((x - 1), 2) + c * Math.Pow((x - 1), 3) + wrAl - x;
                Func<double, double> dx = x => a + 2 * b * (x - 1) + 3 * c * Math.Pow((x - 1), 2) - 1;
                int iterCount;
                w660 = NonlinearEquation.NewtonIterativeMethod(wrAl, 5000, 0.000000001, out iterCount, fx, dx);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 计算7个点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rtp"></param>
        /// <param name="a6"></param>
        /// <param name="b6"></param>
        /// <param name="c6"></param>
        /// <param name="w660"></param>
        /// <returns></returns>
        private static bool GetFourPointsCoefficients(PointValue[] points, double rtp, out double a6, out double b6, out double c6, out double d, out double w660)
        {
            // Same split at 665.323 °C and same two-stage fit as the SetTestPointValue version,
            // with W taken as reading / rtp.
            a6 = 0;
            b6 = 0;
            c6 = 0;
            d = 0;
            w660 = 0;
            List<PointValue> validPoints = new List<PointValue>();
            List<PointValue> posPoints = new List<PointValue>();
            List<PointValue> negPoints = new List<PointValue>();
            foreach (PointValue point in points)
            {
                if (double.IsNaN(point.SetTemperatureCelsius) || double.IsNaN(point.ElectricValue))
                {
                    break;
                }
                // A set temperature of exactly 665.323 belongs to the cubic group.
                if (point.SetTemperatureCelsius <= 665.323)
                {
                    posPoints.Add(point);
                }
                else
                {
                    negPoints.Add(point);
                }
                validPoints.Add(point);
            }
            // At least three points at or below the split and one above it are required before any
            // solve.
            if (posPoints.Count < 3 || negPoints.Count < 1)
            {
                return false;
            }
            double[,] aCoefficients = new double[posPoints.Count, 3];
            double[] yCoefficients = new double[posPoints.Count];
            for (int i = 0; i < posPoints.Count; i++)
            {
                double wv = GetWr(posPoints[i].SetTemperatureCelsius);
                double measurePoint = posPoints[i].ElectricValue / rtp;
                aCoefficients[i, 0] = measurePoint - 1;
                aCoefficients[i, 1] = Math.Pow((measurePoint - 1), 2);
                aCoefficients[i, 2] = Math.Pow((measurePoint - 1), 3);
                yCoefficients[i] = measurePoint - wv;
            }
            double[] result = new double[3];
            if (Matrix.ResolveOverdeterminedEquations(aCoefficients, yCoefficients, out result))
            {
                a6 = result[0];
                b6 = result[1];
                c6 = result[2];
                double a = a6, b = b6, c = c6;
                //求wr660
                double wrAl = GetWr(FixedPoints.Al_FP);
                Func<double, double> fx = x => a * (x - 1) + b * Math.Pow((x - 1), 2) + c * Math.Pow((x - 1), 3) + wrAl - x;
                Func<double, double> dx = x => a + 2 * b * (x - 1) + 3 * c * Math.Pow((x - 1), 2) - 1;
                int iterCount;
                w660 = NonlinearEquation.NewtonIterativeMethod(wrAl, 5000, 0.000000001, out iterCount, fx, dx);
                //求d
                double[,] dCoefficients = new double[negPoints.Count, 1];
                double[] yDCoefficients = new double[negPoints.Count];
                for (int i = 0; i < negPoints.Count; i++)
                {
                    double wv = GetWr(negPoints[i].SetTemperatureCelsius);
                    double measurePoint = negPoints[i].ElectricValue / rtp;
                    // The d column depends on w660, so it can only be formed after the cubic
                    // coefficients are solved.
                    dCoefficients[i, 0] = Math.Pow((measurePoint - w660), 2);
                    yDCoefficients[i] = measurePoint - wv - (a6 * (measurePoint - 1) + b6 * Math.Pow((measurePoint - 1), 2) + c6 * Math.Pow((measurePoint - 1), 3));
                }
                double[] rVal = new double[1];
                if (Matrix.ResolveOverdeterminedEquations(dCoefficients, yDCoefficients, out rVal))
                {
                    d = rVal[0];
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 计算对应温度的Wr值
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        private static double GetWr(double temp)
        {
            // Zero and negative temperatures go to the below-zero conversion and positive ones to
            // the above-zero conversion. Every W in this class is compared with values from here.
            if (temp > 0)
            {
                return SPRT.TemperatureAboveZeroToWr(temp);
            }
            else
            {
                return SPRT.TemperatureMinusToWr(temp);
            }
        }
        /// <summary>
        /// 计算对应Wr的温度值
        /// </summary>
        /// <param name="wr"></param>
        /// <returns></returns>
        private static double GetTemp(double wr)
        {
            // Inverse of GetWr; a ratio of exactly 1 is handled by the above-zero conversion.
            if (wr >= 1)
            {
                return SPRT.WrToTemperatureAboveZero(wr);
            }
            else
            {
                return SPRT.WrToTemperatureMinus(wr);
            }
        }
        #endregion

        /// <summary>
        /// 实验点与3个定点参数点R值
        /// </summary>
        class SetTestPointValue
        {
            /// <summary>
            /// Set temperature in degrees Celsius, copied from the point; the fitting helpers
            /// evaluate GetWr on it.
            /// </summary>
            private double _setTemperature;
            /// <summary>
            /// 温度设定值
            /// </summary>
            public double SetTemperature
            {
                get { return _setTemperature; }
                set { _setTemperature = value; }
            }
            /// <summary>
            /// Raw reading of the point, not normalised.
            /// </summary>
            private double _resistanceValue;
            /// <summary>
            /// 测量电阻值
            /// </summary>
            public double ResistanceValue
            {
                get { return _resistanceValue; }
                set { _resistanceValue = value; }
            }
            /// <summary>
            /// Preceding triple-point reading after division by the reference ratio at its set
            /// temperature.
            /// </summary>
            private double _preSRtpResistance;
            /// <summary>
            /// 之前三相点电阻值
            /// </summary>
            public double PreSetRtpResistance
            {
                get { return _preSRtpResistance; }
                set { _preSRtpResistance = value; }
            }
            /// <summary>
            /// Following triple-point reading, normalised the same way. In Single mode and in the
            /// fallbacks it equals the preceding one.
            /// </summary>
            private double _sufSRtpResistance;
            /// <summary>
            /// 之后三相点电阻值
            /// </summary>
            public double SufSRtpResistance
            {
                get { return _sufSRtpResistance; }
                set { _sufSRtpResistance = value; }
            }
            /// <summary>
            /// 参数点计算值
            /// </summary>
            public double Wt
            {
                // Divides the reading by the mean of the two bracketing triple-point values; for
                // example, a reading of 30 with 25.000 and 25.002 gives 60 / 50.002 ≈ 1.19995.
                get { return ResistanceValue * 2 / (SufSRtpResistance + PreSetRtpResistance); }
            }

            /// <summary>
            /// Both bracketing readings are normalised with GetWr at their own set temperatures,
            /// the same way Rtp is formed in the outer methods.
            /// </summary>
            public SetTestPointValue(PointValue pointV, PointValue preRtp, PointValue sufRtp)
            {
                this.SetTemperature = pointV.SetTemperatureCelsius;
                this.ResistanceValue = pointV.ElectricValue;
                this.PreSetRtpResistance = preRtp.ElectricValue / GetWr(preRtp.SetTemperatureCelsius);
                this.SufSRtpResistance = sufRtp.ElectricValue / GetWr(sufRtp.SetTemperatureCelsius);
            }
        }

        /// <summary>
        /// Strategies for choosing the two triple-point readings that bracket each measurement in
        /// GetFixedCoefficients. The value is derived there from the count and position of the
        /// triple-point indices.
        /// </summary>
        enum SprtFixedRtpMethod
        {
            /// <summary>
            /// 固定三相点，zero
            /// </summary>
            Single = 0,
            /// <summary>
            /// 固定两个三相点，first,last
            /// </summary>
            Dual = 1,
            /// <summary>
            /// 三相点点环绕，Around
            /// </summary>
            Around = 2,
            /// <summary>
            /// 三相点之后全采用后面进行计算，After
            /// </summary>
            After = 3,
        }
    }
}
