using System.Collections.Generic;
using PrinoTo.Configuration;

// Types the models name only as property, list or parameter types; nothing here reads their content.
namespace PrinoTo.Models
{
    public enum DTMChannel { }

    public enum DTMChannelProjectType { }

    public enum DTMCalibrationDataType { }

    public enum ScanSpeedLevel { }

    public enum MeasureValueType { }

    public class DTMInfo { }

    public class ProcessInfo { }

    public class LabDeviceRecorderBase { }

    public class LabDeviceProbe
    {
        public string SN { get; set; }
    }

    public class ReferenceSensor { }

    public class ReferenceSensorVM : ReferenceSensor { }

    public class TempReferenceVM { }

    public class UpLoadRecordChannelConfig { }

    public class PrinoToValueUnit { }

    /// <summary>
    /// A temperature range that has recommended set points.
    /// </summary>
    public interface ISetPointRecommend { }

    /// <summary>
    /// Takes its display unit and digits from the measure configs, converts and rounds its values.
    /// </summary>
    public interface IDataProcessing
    {
        void InitializeDataProcessing(IEnumerable<MeasureInfoConfig> configs);

        void RoundDataDecimalDigits();

        void UnitConvert(IEnumerable<MeasureInfoConfig> configs);
    }
}

namespace Cal2.Core.Interfaces
{
    public interface ISequencedObject
    {
        int SequenceNumber { get; set; }
    }
}
