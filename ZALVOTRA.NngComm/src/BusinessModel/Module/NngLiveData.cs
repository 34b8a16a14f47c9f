/*
 * Holds one module's live reading and display state as settable properties, with no logic of its
 * own. Value, FilterValue and CalibrationValue are separate doubles, while ValueText, UnitText and
 * RangeText carry display text. Boolean flags record which features are enabled or active.
 * Defaults are Enabled true, IsOnline and IsPressureTypeDisplayFullName false, and Channel a new
 * LiveDataChannelInfo.
 */
using ZALVOTRA.Common;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngLiveData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PortName { get; set; }
        public bool Enabled { get; set; } = true;
        public int Digits { get; set; }
        public int Decimals { get; set; }
        public double Value { get; set; }
        public double FilterValue { get; set; }
        public double CalibrationValue { get; set; }
        public string ValueText { get; set; }
        public string UnitText { get; set; }
        public string UnitName { get; set; }
        public int UnitID { get; set; }
        public string RangeText { get; set; }
        public NngPressureType PType { get; set; }
        public bool EnableZero { get; set; }
        public bool EnableSetPType { get; set; }
        public bool AsSystemATM { get; set; }
        public bool IsStabled { get; set; }
        public bool IsOverRange { get; set; }
        public bool StabilityEnable { get; set; }
        public bool TareEnable { get; set; }
        public bool HeightCorrectionEnable { get; set; }
        /// <summary>
        /// Nullable double, so it can stay unset as distinct from 0.
        /// </summary>
        public double? HeightCorrectionValue { get; set; }
        public string HeightCorrectionUnitText { get; set; }
        public bool FilterEnable { get; set; }
        public bool IsAutoRange { get; set; }
        /// <summary>
        /// Not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public List<NngExtendInfo> NngExtendInfos { get; set; }
        public ModuleType MType { get; set; }
        public bool IsOnline { get; set; } = false;
        public bool IsPressureTypeDisplayFullName { get; set; } = false;
        public LiveDataChannelInfo Channel { get; set; } = new LiveDataChannelInfo();

    }
}
