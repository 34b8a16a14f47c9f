// Stand-in for the pressure module's command set (part of the pressure-module driver stand-in): acts on
// the simulated sensor and keeps the calibration table in memory.
using Obdalio.Core;

namespace Obdalio.Business.PressureModule.Commands
{
    public class TelveriaPMCommands : IModuleCommands
    {
        private readonly SimulatedPressureSensor _Sensor;
        private readonly Dictionary<CalibrationRole, SortedDictionary<int, (float cal, float reference)>> _CalData = new Dictionary<CalibrationRole, SortedDictionary<int, (float, float)>>();
        private readonly Dictionary<CalibrationRole, string> _CalDate = new Dictionary<CalibrationRole, string>();
        private readonly List<PMOverPressureRecordItem> _OverPressure = new List<PMOverPressureRecordItem>();

        internal TelveriaPMCommands(SimulatedPressureSensor sensor)
        {
            _Sensor = sensor;
        }

        private SortedDictionary<int, (float cal, float reference)> Table(CalibrationRole role)
        {
            if (!_CalData.TryGetValue(role, out var table))
                _CalData[role] = table = new SortedDictionary<int, (float, float)>();
            return table;
        }

        /// <summary>The module echoes what it was sent (no module is attached).</summary>
        public bool ForwardCommand(string cmd, out string data, out string responseData)
        {
            data = cmd;
            responseData = cmd;
            return _Sensor != null;
        }

        public bool GetSerialNumber(out string value)
        {
            value = _Sensor?.SN ?? string.Empty;
            return _Sensor != null;
        }

        public bool GetFirmwareVersion(out XVersion v)
        {
            v = new XVersion("1.0.0.0");
            return _Sensor != null;
        }

        public bool GetHardwareVersion(out XVersion v)
        {
            v = new XVersion("1.0");
            return _Sensor != null;
        }

        public bool GetMFRDate(out string mfrDate)
        {
            mfrDate = string.Empty;
            return false;
        }

        /// <summary>The present reading becomes referenceValue (kPa).</summary>
        public bool Zero(double referenceValue)
        {
            if (_Sensor == null) return false;
            _Sensor.ZeroOffset_kPa = _Sensor.ReadRaw() - referenceValue;
            return true;
        }

        public bool ResetZero()
        {
            if (_Sensor == null) return false;
            _Sensor.ZeroOffset_kPa = 0;
            return true;
        }

        public bool SetReadingRate(int seconds, int count) => _Sensor != null && seconds > 0 && count > 0;

        public bool GetCalDate(CalibrationRole role, out string date) => _CalDate.TryGetValue(role, out date);

        public bool GetCalState(out bool manufacturer, out bool user, out int count)
        {
            manufacturer = Table(CalibrationRole.Manufacturer).Count > 0;
            user = Table(CalibrationRole.User).Count > 0;
            count = Math.Max(Table(CalibrationRole.Manufacturer).Count, Table(CalibrationRole.User).Count);
            return _Sensor != null;
        }

        public bool GetCalState_MultiRange(out bool manufacturer, out bool user, out int count) => GetCalState(out manufacturer, out user, out count);

        public bool CalStart(CalibrationRole role)
        {
            Table(role).Clear();
            return _Sensor != null;
        }

        public bool CalStart_MultiRange(CalibrationRole role) => CalStart(role);

        public bool CalAbort(CalibrationRole role) => _Sensor != null;

        public bool CalAbort_MultiRange(CalibrationRole role) => CalAbort(role);

        public bool CalAbort(ZALVOTRA.Common.NngCalibrationRole role) => CalAbort((CalibrationRole)Enum.Parse(typeof(CalibrationRole), role.ToString()));

        public bool CalAbort_MultiRange(ZALVOTRA.Common.NngCalibrationRole role) => CalAbort(role);

        public bool SetCalPointsCount_MultiRange(CalibrationRole role, int count) => _Sensor != null && count > 0;

        public bool WriteCalData(CalibrationRole role, int count, int index, double refValue_kPa, double calValue_kPa)
        {
            if (_Sensor == null || index < 1 || index > count) return false;
            Table(role)[index] = ((float)calValue_kPa, (float)refValue_kPa);
            return true;
        }

        public bool WriteCalData_MultiRange(CalibrationRole role, int count, int index, double refValue_kPa, double calValue_kPa)
            => WriteCalData(role, count, index, refValue_kPa, calValue_kPa);

        /// <summary>The reading at this moment is taken as the point's measured value.</summary>
        public bool CalPointByStep(CalibrationRole role, int count, int index, double refValue_kPa, PressureUnit unit)
            => _Sensor != null && WriteCalData(role, count, index, refValue_kPa, _Sensor.Read());

        public bool ReadCalData(object role, int count, int index, out float calValue_kPa, out float refValue_kPa)
        {
            calValue_kPa = refValue_kPa = float.NaN;
            if (!Table((CalibrationRole)Enum.Parse(typeof(CalibrationRole), role.ToString())).TryGetValue(index, out var p)) return false;
            calValue_kPa = p.cal;
            refValue_kPa = p.reference;
            return true;
        }

        public bool ReadCalData_MultiRange(object role, int count, int index, out float calValue_kPa, out float refValue_kPa)
            => ReadCalData(role, count, index, out calValue_kPa, out refValue_kPa);

        public bool CalSubmitWithDate(XVersion version, CalibrationRole role, string date)
        {
            if (_Sensor == null) return false;
            _CalDate[role] = date;
            return true;
        }

        public bool CalSubmitWithDatet_MultiRange(XVersion version, CalibrationRole role, string date) => CalSubmitWithDate(version, role, date);

        public bool Restore(CalibrationRole role)
        {
            Table(role).Clear();
            _CalDate.Remove(role);
            return _Sensor != null;
        }

        public bool GetOverPressureRecords(out List<PMOverPressureRecordItem> records)
        {
            records = _OverPressure.ToList();
            return _Sensor != null;
        }
    }
}

namespace Obdalio.Business.PressureModule.Commands.TelveriaPressureModuleCommands
{
    // Imported by the backend; the commands are the class of the parent namespace.
    internal static class CommandsNamespace
    {
    }
}

namespace Obdalio.Business.PressureModule.Configisiton
{
    internal static class ConfigisitonNamespace
    {
    }
}
