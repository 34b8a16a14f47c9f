/*
 * Computes user-calibration values at three levels. A thermocouple group reduces its probe and
 * reference readings to one e value rounded to five decimals, and a set point averages its groups'
 * e. The result turns the set points' e into a calibration curve: a polynomial for WZP sensors, or
 * an ITS-90 parameter for RTD sensors based on the water triple point. Each level reads e values
 * that the level below has already filled. The group reads Graduation from the owning result,
 * which must therefore be a UserCalibrationProbeResult. TCTempRangeParam is a struct with a single
 * known value, TC, compared by Id.
 */
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Conversions;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using PrinoTo.Framework;
using Selbera.Log;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    /// <summary>
    /// 热电偶的电热值为一定温度以上的电热值
    /// </summary>
    public struct TCTempRangeParam : ISetPointRecommend
    {
        #region Constants

        /// <summary>
        /// TC
        /// </summary>
        public const int IDTC = 0;

        #endregion

        /// <summary>
        /// The only predefined instance, created by the static constructor with Id 0.
        /// </summary>
        private static TCTempRangeParam _TC;
        public int Id { get; set; }

        public static TCTempRangeParam TC
        {
            get
            {
                return _TC;
            }
        }

        static TCTempRangeParam()
        {
            _TC = new TCTempRangeParam(IDTC);
        }

        private TCTempRangeParam(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Returns a new list on each call, so callers cannot alter the set of known values.
        /// </summary>
        public static System.Collections.Generic.List<TCTempRangeParam> GetTypeList()
        {
            return new System.Collections.Generic.List<TCTempRangeParam>() { _TC };
        }

        /// <summary>
        /// Equality is by Id only, consistent with Equals and GetHashCode.
        /// </summary>
        public static bool operator ==(TCTempRangeParam p1, TCTempRangeParam p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(TCTempRangeParam p1, TCTempRangeParam p2)
        {
            return p1.Id != p2.Id;
        }
        /// <summary>
        /// Unboxing an object that is not a TCTempRangeParam throws InvalidCastException, and null
        /// throws NullReferenceException. Both are caught and give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var data = (TCTempRangeParam)obj;
                return Id == data.Id;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// FirstOrDefault on a struct list returns default when nothing matches, and its Id is 0.
        /// Since IDTC is also 0, Parse(7) returns a value equal to TC, just as Parse(0) does.
        /// </summary>
        public static TCTempRangeParam Parse(int id)
        {
            var list = GetTypeList();
            return list.FirstOrDefault(t => t.Id == id);
        }
    }

    /// <summary>
    /// 用户校准SetPointSingleGroupData
    /// </summary>
    [CalibrationProbeSetPointSingleGroupData("TCUserCalibrationProbeSetPointSingleGroupData")]
    public class TCUserCalibrationProbeSetPointSingleGroupData : UserCalibrationProbeSetPointSingleGroupData
    {
        public TCUserCalibrationProbeSetPointSingleGroupData()
        {
            CalibrationProbeSetPointSingleGroupDataID = "TCUserCalibrationProbeSetPointSingleGroupData";
        }

        /// <summary>
        /// The base check must pass first. If it does not, the method returns false and e keeps its
        /// previous text.
        /// </summary>
        public override bool Calculate(CalibrationProbeResultBase resultBase)
        {
            try
            {
                if (!base.Calculate(resultBase))
                {
                    return false;
                }

                var result = resultBase as UserCalibrationProbeResult;

                // The converter is chosen by the owning result's graduation. A result of another
                // type leaves result null, and reading Graduation throws into the catch.
                TSensorConverterBase converter = TSensorConverterHelper.GetConverterBase(result.Graduation);

                // Both averages run over ProbeData entries cast to TCCollectionData. A non-TC
                // entry gives null and throws, and any NaN electrical or cold-end text makes its
                // average NaN.
                double probeElectricity = ProbeData.Average(p =>
                {
                    var vm = p as TCCollectionData;
                    return vm.DElectricityValue;
                });
                double coolTemp = ProbeData.Average(p =>
                {
                    var vm = p as TCCollectionData;
                    return vm.DCoolEndTemperatureData;
                });
                double refTemp = RefData.Average(p => p.DValue);

                //标准器用于校准的温度区间的微分系数
                double C = converter.DC(SetPoint);
                // Corrects the probe reading to the set point by removing the reference offset
                // times the slope C, then adds the converter's TtoE value at the mean cold-end
                // temperature. Example: probe 4100, reference 100.3, set point 100, C of 41 and
                // TtoE(25) of 1000 give 4100 - 12.3 + 1000 = 5087.7.
                double value = (probeElectricity - (refTemp - SetPoint) * C) + converter.TtoE(coolTemp);
                e = DecimalDigitsRound.Round(value, _decimalDigits);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                return false;
            }
        }

        public override void ClearData()
        {
            RefData.Clear();
            ProbeData.Clear();
            e = string.Empty;
        }
    }

    /// <summary>
    /// Adds nothing beyond UserCalibrationProbeResult.
    /// </summary>
    public class UserCalibrationProbeResultVM : UserCalibrationProbeResult
    { }

    public class UserCalibrationProbeResult : CalibrationProbeResultBase
    {

        private SensorType _SensorType;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public SensorType SensorType
        {
            get
            {
                return _SensorType;
            }
            set
            {
                SetPropertyValue(ref _SensorType, value, () => SensorType);
            }
        }

        private string _Graduation;
        /// <summary>
        /// 分度号
        /// </summary>
        public string Graduation
        {
            get
            {
                return _Graduation;
            }
            set
            {
                SetPropertyValue(ref _Graduation, value, () => Graduation);
            }
        }

        /// <summary>
        /// Only this ID is serialized. The PositiveTempRangeParam property below parses it again on
        /// every read, so it always reflects the current ID.
        /// </summary>
        private int _PositiveTempRangeParamID;
        public int PositiveTempRangeParamID
        {
            get
            {
                return _PositiveTempRangeParamID;
            }
            set
            {
                SetPropertyValue(ref _PositiveTempRangeParamID, value, () => PositiveTempRangeParamID);
            }
        }

        [JsonIgnore]
        public PositiveTempRangeParam PositiveTempRangeParam
        {
            get
            {
                return Models.PositiveTempRangeParam.Parse(PositiveTempRangeParamID);
            }
        }

        private int _NegativeTempRangeParamID;
        public int NegativeTempRangeParamID
        {
            get
            {
                return _NegativeTempRangeParamID;
            }
            set
            {
                SetPropertyValue(ref _NegativeTempRangeParamID, value, () => NegativeTempRangeParamID);
            }
        }

        /// <summary>
        /// Recomputed from NegativeTempRangeParamID on each read, like the positive range.
        /// </summary>
        [JsonIgnore]
        public NegativeTempRangeParam NegativeTempRangeParam
        {
            get
            {
                return Models.NegativeTempRangeParam.Parse(NegativeTempRangeParamID);
            }
        }

        /// <summary>
        /// Chooses the curve by sensor type: WZP gets a polynomial and RTD gets
        /// ITS-90. Any other type leaves CalibrationParameter unchanged and still returns true.
        /// </summary>
        public override bool Calculate()
        {
            try
            {
                if (!base.Calculate())
                {
                    return false;
                }
                //标准值
                if (SensorType == SensorType.WZP)
                {
                    //WZP为玻璃管液体闭锁温度计则采用多项式校准曲线
                    KVCalibrationData kVCalibrationData = new KVCalibrationData()
                    {
                        Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPoint>(),
                        Unit = Selbera.Domain.Thermology.TemperatureUnit.C
                    };
                    // The curve data is always tagged Celsius. Every set point adds one point (set
                    // point, mean e) without a type check, so one that is not
                    // UserCalibrationProbeSetPointData throws and the catch returns false. A set
                    // point whose e did not parse adds a NaN value.
                    foreach (var item in SetPointDatas)
                    {
                        var vm = item as UserCalibrationProbeSetPointData;
                        kVCalibrationData.Points.Add(new CalibrationPoint()
                        {
                            StandardPoint = vm.DSetPoint,
                            CalibrationValue = vm.De
                        });
                    }

                    PolynomialParameter polynomialParameter = new PolynomialParameter()
                    {
                        Data = kVCalibrationData
                    };
                    CalibrationParameter = polynomialParameter;
                }
                else if (SensorType == SensorType.RTD)
                {

                    //取得0.01点结果作为参比电势
                    CalibrationProbeSetPointDataBase dataBase = SetPointDatas.FirstOrDefault(t => t.SetPoint == ITS90Parameter.WATERTRIPLEPOINT);
                    // The set point whose SetPoint equals the water triple point supplies the base
                    // e. Without one the calculation returns false and CalibrationParameter keeps
                    // its previous value.
                    UserCalibrationProbeSetPointData basePoint = dataBase as UserCalibrationProbeSetPointData;
                    if (basePoint == null)
                    {
                        return false;
                    }
                    //RTD采用ITS-90校准曲线
                    System.Collections.Generic.Dictionary<double, double> temps = new System.Collections.Generic.Dictionary<double, double>();
                    foreach (var item in SetPointDatas)
                    {
                        if (item.SetPoint == ITS90Parameter.WATERTRIPLEPOINT)
                        {
                            continue;
                        }
                        var vm = item as UserCalibrationProbeSetPointData;
                        // Each other point stores its e as a ratio to the base e, keyed by
                        // DSetPoint. With a base e of 100.0, a point at 100 with e of 138.5 is
                        // stored as (100, 1.385). A repeated DSetPoint keeps its first entry, and
                        // entries of other types are skipped.
                        if (vm != null && !temps.ContainsKey(vm.DSetPoint)) temps.Add(vm.DSetPoint, vm.De / basePoint.De);
                    }
                    // Both range selections are passed as parsed from their IDs, together with the
                    // base point's own e.
                    CalibrationParameter = ITS90Parameter.CalculateITS90Parameter(PositiveTempRangeParam, NegativeTempRangeParam,
                        basePoint.De, temps);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// 用户校准SetPointData
    /// </summary>
    [CalibrationProbeSetPointData("UserCalibrationProbeSetPointData")]
    public class UserCalibrationProbeSetPointData : CalibrationProbeSetPointDataBase
    {
        public UserCalibrationProbeSetPointData()
        {
            CalibrationProbeSetPointDataID = "UserCalibrationProbeSetPointData";
        }

        public double De
        {
            get
            {
                if (double.TryParse(this.e, out double d_e))
                {
                    return d_e;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        string _e;
        /// <summary>
        /// 热电动势(µV)/电阻比
        /// </summary>
        public string e
        {
            get
            {
                return _e;
            }
            set
            {
                SetPropertyValue(ref _e, value, () => e);
            }
        }

        /// <summary>
        /// Sets e to the plain mean of the groups' e values, so 138.52 and 138.54 give text near
        /// 138.53. ToString formats the mean with no further rounding. No groups at all makes
        /// Average throw, and the catch then logs and leaves e unchanged.
        /// </summary>
        public override bool Calculate(CalibrationProbeResultBase resultBase)
        {
            try
            {
                if (base.Calculate(resultBase))
                {
                    e = SingleGroupData.Cast<UserCalibrationProbeSetPointSingleGroupData>().Average(t => t.De).ToString();
                    return true;
                }
                e = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                return false;
            }
        }

        public override void ClearData()
        {
            e = string.Empty;
        }
    }

    /// <summary>
    /// 用户校准SetPointSingleGroupData
    /// </summary>
    public abstract class UserCalibrationProbeSetPointSingleGroupData : CalibrationProbeSetPointSingleGroupDataBase
    {
        /// <summary>
        /// Rounding precision used by the TC and RTD group subclasses when they store e.
        /// </summary>
        internal const int _decimalDigits = 5;

        /// <summary>
        /// NaN when e is empty or not a number, and that NaN carries into the set point's mean of
        /// its groups.
        /// </summary>
        public double De
        {
            get
            {
                if (double.TryParse(this.e, out double d_e))
                {
                    return d_e;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        string _e;
        /// <summary>
        /// 热电动势(µV)/电阻比
        /// </summary>
        public string e
        {
            get
            {
                return _e;
            }
            set
            {
                SetPropertyValue(ref _e, value, () => e);
            }
        }
    }
}
