using System.Collections.Generic;

namespace PrinoTo.Models.Interface
{
    /// <summary>プローブの測定データ</summary>
    public interface IProbeMeasurement
    {
        /// <summary>表示用文字列</summary>
        string DisplayValue { get; set; }

        /// <summary>全てのManualMeasurement</summary>
        ICollection<ICommonMeasurement> GetAllMeasurements();
    }
}
