using System.Collections.Generic;

namespace ZALVOTRA.ModuleCalibration
{
    /// <summary>
    /// For two and three points the value equals the point count. MultiPointsCal is 10, which
    /// matches the 1-10 point index range in ICalibrationModule.
    /// </summary>
    public enum CalibrationPointMode
    {
        NoPointsCal = 0,
        TwoPointsCal = 2,
        ThreePointsCal = 3,
        MultiPointsCal = 10
    };

    /// <summary>
    /// Point indexes are one-based, from 1 to 10. WriteCalibrationPoint's count gives the byte size
    /// of the reference and measured values.
    /// </summary>
    public interface ICalibrationModule
    {
        /// <summary>
        /// 读取标准校准点数据
        /// </summary>
        List<MultipointCalInfo> ReadCalibrationPoint(out string date, out string unit);

        /// <summary>
        /// 读取默认的校准单位和上下量程
        /// </summary>
        List<MultipointCalInfo> ReadDefaultCalibrationPoint(out string unit, out double low, out double high);

        /// <summary>
        /// 写入1个校准点的标准值和测量值，确认校准点后会把下位机之前已经确认的所有点一起发来
        /// </summary>
        /// <param name="index">1-10</param>
        /// <param name="count">标准值和测量值的字节数</param>
        /// <param name="refVal">参考值</param>
        /// <param name="calVal">校准点压力</param>
        bool WriteCalibrationPoint(int index, int count, float refVal, float calVal);

        /// <summary>
        /// 读取一个校准点的标准值和测量值
        /// </summary>
        /// <param name="index">1-10</param>
        /// <param name="refVal">参考值</param>
        /// <param name="calVal">校准点压力</param>
        bool ReadCalibrationPoint(int index, ref float refVal, ref float calVal);

        /// <summary>
        /// 开始进行校准点采集
        /// </summary>
        bool StartCalibration();

        /// <summary>
        /// 终止校准
        /// </summary>
        bool AborbCalibration();

        /// <summary>
        /// 确认校准
        /// </summary>
        bool ConfirmCalibration();

        bool SetStableTempPara();

        bool ResetStableTempPara();

        /// <summary>
        /// Cast to int, TwoPointsCal and ThreePointsCal give their point counts directly.
        /// </summary>
        CalibrationPointMode GetCalibrationPointMode();
    }
}
