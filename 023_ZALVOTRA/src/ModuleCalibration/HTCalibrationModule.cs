using System.Collections.Generic;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Calibration;

namespace ZALVOTRA.ModuleCalibration
{
    /// <summary>
    /// Humidity calibration of a humidity/temperature module through the backend: HTModuleStart,
    /// HTModuleCalPoint per point, HTModuleConfirmCal; the stored points read with
    /// HTModuleReadCalData and the default points with HTModuleReadDefaultCalData. The range is the
    /// module's own (the backend's replies do not carry it).
    /// </summary>
    public class HTCalibrationModule : CalibrationModuleBase
    {
        private readonly double _Low;
        private readonly double _High;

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
        /// The backend keeps the points in the order they are written (index and count are not
        /// sent); HTModuleConfirmCal writes them all to the module.
        /// </summary>
        public override bool WriteCalibrationPoint(int index, int count, float refVal, float calVal)
        {
            return Request(MethodName.HTModuleCalPoint, new NngHTModuleWritePoint { Id = Id, RefValue = refVal, RealValue = calVal });
        }

        public override bool StartCalibration() => Request(MethodName.HTModuleStart, Calibration);

        /// <summary>
        /// Nothing is sent: the points the backend collected are dropped by the next HTModuleStart.
        /// </summary>
        public override bool AborbCalibration() => true;

        public override bool ConfirmCalibration() => Request(MethodName.HTModuleConfirmCal, Calibration);
    }
}
