using System.Collections.Generic;
using System.Linq;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Calibration;

namespace ZALVOTRA.ModuleCalibration
{
    /// <summary>
    /// Humidity calibration of a humidity/temperature module through the backend: HTModuleStart,
    /// HTModuleCalPoint per point, HTModuleCalAllPoints with the points by index; the stored points
    /// read with HTModuleReadCalData and the default points with HTModuleReadDefaultCalData. The
    /// range is the module's own (the backend's replies do not carry it).
    /// </summary>
    public class HTCalibrationModule : CalibrationModuleBase
    {
        private readonly double _Low;
        private readonly double _High;

        /// <summary>
        /// The points written since the start, by index: a point written again replaces the earlier
        /// one.
        /// </summary>
        private readonly SortedDictionary<int, (float Ref, float Real)> _Points = new SortedDictionary<int, (float Ref, float Real)>();

        public HTCalibrationModule(string id, double low, double high) : base(id)
        {
            _Low = low;
            _High = high;
        }

        private NngHTModuleCalibration Calibration => new NngHTModuleCalibration { Id = Id };

        public override List<MultipointCalInfo> ReadCalibrationPoint(out string date, out string unit)
        {
            return ToPoints(Request<NngCalPointList>(MethodName.HTModuleReadCalData, Calibration), out date, out unit);
        }

        public override List<MultipointCalInfo> ReadDefaultCalibrationPoint(out string unit, out double low, out double high)
        {
            low = _Low;
            high = _High;
            return ToPoints(Request<NngCalPointList>(MethodName.HTModuleReadDefaultCalData, Calibration), out _, out unit);
        }

        /// <summary>
        /// The module takes the reference of each point as it is written (the backend does not
        /// take an index); the points it accepted go to it together on confirmation.
        /// </summary>
        public override bool WriteCalibrationPoint(int index, int count, float refVal, float calVal)
        {
            if (!Request(MethodName.HTModuleCalPoint, new NngHTModuleWritePoint { Id = Id, RefValue = refVal, RealValue = calVal }))
                return false;
            _Points[index] = (refVal, calVal);
            return true;
        }

        public override bool StartCalibration()
        {
            _Points.Clear();
            return Request(MethodName.HTModuleStart, Calibration);
        }

        /// <summary>
        /// Nothing is sent: the points the backend collected are dropped by the next HTModuleStart.
        /// </summary>
        public override bool AborbCalibration() => true;

        public override bool ConfirmCalibration()
        {
            return Request(MethodName.HTModuleCalAllPoints, new NngHTModuleWritePointList { Id = Id, Stands = _Points.Values.Select(o => o.Ref).ToArray(), Measure = _Points.Values.Select(o => o.Real).ToArray() });
        }
    }
}
