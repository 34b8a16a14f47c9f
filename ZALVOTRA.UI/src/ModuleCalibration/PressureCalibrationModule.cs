using System;
using System.Collections.Generic;
using System.Linq;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Calibration;

namespace ZALVOTRA.ModuleCalibration
{
    /// <summary>
    /// Calibration of a pressure module through the backend: CalStart, WriteCalPoint per point,
    /// CalSubmitWithDate (dated today) or CalAbort; the stored points read with ReadCalPointList and
    /// the default points with ReadModuleCalPointList. Values are in the channel's pressure unit.
    /// </summary>
    public class PressureCalibrationModule : CalibrationModuleBase
    {
        private readonly NngModuleCalibration _Calibration;

        public PressureCalibrationModule(string id, NngPressureType pType, NngCalibrationRole role, bool isMultiRange) : base(id)
        {
            _Calibration = new NngModuleCalibration { Id = id, PType = pType, Role = role, IsMultiRange = isMultiRange };
        }

        public override List<MultipointCalInfo> ReadCalibrationPoint(out string date, out string unit)
        {
            return ToPoints(Request<NngCalPointList>(MethodName.ReadCalPointList, _Calibration), out date, out unit);
        }

        /// <summary>
        /// The default points carry the standard values only.
        /// </summary>
        public override List<MultipointCalInfo> ReadDefaultCalibrationPoint(out string unit, out double low, out double high)
        {
            var reply = Request<NngModuleCalPointList>(MethodName.ReadModuleCalPointList, _Calibration);
            unit = reply.UnitText;
            low = reply.Low;
            high = reply.High;
            if (!reply.IsOK)
                return new List<MultipointCalInfo>();
            return reply.PointList.Select((o, i) => new MultipointCalInfo { Index = i + 1, RefValue = Parse(o) }).ToList();
        }

        /// <summary>
        /// The backend takes count as the number of points of this calibration. The values travel as
        /// text, which the backend reads in its own culture.
        /// </summary>
        public override bool WriteCalibrationPoint(int index, int count, float refVal, float calVal)
        {
            return Request(MethodName.WriteCalPoint, new NngWritePoint
            {
                Id = Id,
                PointsCount = count,
                PointIndex = index,
                RefValue = refVal.ToString(),
                CalValue = calVal.ToString(),
                Role = _Calibration.Role,
                IsMultiRange = _Calibration.IsMultiRange,
            });
        }

        public override bool StartCalibration() => Request(MethodName.CalStart, _Calibration);

        public override bool AborbCalibration() => Request(MethodName.CalAbort, _Calibration);

        public override bool ConfirmCalibration()
        {
            return Request(MethodName.CalSubmitWithDate, new NngCalSubmitWithDate
            {
                Id = Id,
                Date = DateTime.Now.ToString("yyyy-MM-dd"),
                Role = _Calibration.Role,
                IsMultiRange = _Calibration.IsMultiRange,
            });
        }
    }
}
