using System.Collections.Generic;
using System.Globalization;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.CommMsg;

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

    /// <summary>
    /// What the pressure and the humidity/temperature calibration share: the module Id, the requests
    /// to the backend, one point read from the stored list, the multipoint mode. Neither module kind
    /// has stability or temperature parameters to set through the backend, so those calls have
    /// nothing to do.
    /// </summary>
    public abstract class CalibrationModuleBase : ICalibrationModule
    {
        protected CalibrationModuleBase(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public abstract List<MultipointCalInfo> ReadCalibrationPoint(out string date, out string unit);

        public abstract List<MultipointCalInfo> ReadDefaultCalibrationPoint(out string unit, out double low, out double high);

        public abstract bool WriteCalibrationPoint(int index, int count, float refVal, float calVal);

        public abstract bool StartCalibration();

        public abstract bool AborbCalibration();

        public abstract bool ConfirmCalibration();

        public bool ReadCalibrationPoint(int index, ref float refVal, ref float calVal)
        {
            var points = ReadCalibrationPoint(out _, out _);
            if (index < 1 || index > points.Count)
                return false;
            refVal = (float)points[index - 1].RefValue;
            calVal = (float)points[index - 1].CalValue;
            return true;
        }

        public bool SetStableTempPara() => true;

        public bool ResetStableTempPara() => true;

        public CalibrationPointMode GetCalibrationPointMode() => CalibrationPointMode.MultiPointsCal;

        protected static TReply Request<TReply>(MethodName name, object model) where TReply : class, new()
        {
            return NngClient.Entity.ReqSendAndyRecv(name, model).GetNngModel<TReply>();
        }

        protected static bool Request(MethodName name, object model) => Request<NngReplyMsg>(name, model).IsOK;

        /// <summary>
        /// The points the backend reads from a module carry the measured value in RefValue and the
        /// standard value in CalValue. A failed read gives no points and empty texts.
        /// </summary>
        protected static List<MultipointCalInfo> ToPoints(NngCalPointList reply, out string date, out string unit)
        {
            date = reply.IsOK ? reply.CalDate : string.Empty;
            unit = reply.IsOK ? reply.UnitText : string.Empty;
            var points = new List<MultipointCalInfo>();
            if (reply.IsOK)
            {
                for (int i = 0; i < reply.PointList.Count; i++)
                {
                    points.Add(new MultipointCalInfo { Index = i + 1, RefValue = Parse(reply.PointList[i].CalValue), CalValue = Parse(reply.PointList[i].RefValue) });
                }
            }
            return points;
        }

        /// <summary>
        /// The backend formats values without regard to culture.
        /// </summary>
        protected static double Parse(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : double.NaN;
        }
    }
}
