/*
 * Holds one calibratable module's description, as built by SysCalibrationViewModel.InitModuleInfo
 * and passed to the calibration command list. Properties backed by SetPropertyValue raise change
 * notification for bound views, while IsMfc, the two support flags, PType and IsMultiRange are
 * plain auto-properties that raise none.
 */
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    public class SysCalModuleInfo: SimpleViewModel
    {

        private string _SysCalMeasureLimit;

        
        /// <summary>
        /// Defaults to P_CH1, the same fallback GetMeasureMark uses for modules it does not
        /// recognize.
        /// </summary>
        private MeasureMark _SysCalMeasureMark = MeasureMark.P_CH1;

        public string SysCalMeasureLimit
        {
            get { return _SysCalMeasureLimit; }
            set { SetPropertyValue(ref _SysCalMeasureLimit, value, ()=>SysCalMeasureLimit); }
        }

        private double _LowLimit;

        public double LowLimit
        {
            get { return _LowLimit; }
            set { SetPropertyValue(ref _LowLimit, value, ()=>LowLimit); }
        }

        private double _HighLimit;

        public double HighLimit
        {
            get { return _HighLimit; }
            set { SetPropertyValue(ref _HighLimit, value, ()=>HighLimit); }
        }
        

        public MeasureMark SysCalMeasureMark
        {
            get { return _SysCalMeasureMark; }
            set { SetPropertyValue(ref _SysCalMeasureMark, value, ()=>SysCalMeasureMark); }
        }

        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, ()=>ID); }
        }

        private string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, ()=>Unit); }
        }

        private ModuleType _CalModuleType;

        public ModuleType CalModuleType
        {
            get { return _CalModuleType; }
            set { SetPropertyValue(ref _CalModuleType, value, ()=>CalModuleType); }
        }

        public bool IsMfc { get; set; }

        public bool IsUserCalibrationSupport { get; set; }

        public bool IsFactoryCalibrationSupport { get; set; }

        /// <summary>
        /// Stays Unkown until the loader copies in the first functional item's pressure type; only
        /// Gauge, together with a pressure module type, turns on zero cancelling.
        /// </summary>
        public NngPressureType PType { get; set; }=NngPressureType.Unkown;

        public bool IsMultiRange { get; set; }

    }
}
