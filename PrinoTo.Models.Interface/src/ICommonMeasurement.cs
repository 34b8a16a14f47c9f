using PrinoTo.Configuration;
using Selbera.Domain;

namespace PrinoTo.Models.Interface
{
    /// <summary>一般的な測定データ</summary>
    public interface ICommonMeasurement: IProbeMeasurement
    {
        /// <summary>測定状態</summary>
        MeasureType MeasureType { get; set; }

        /// <summary>測定値</summary>
        float Value { get; set; }
        /// <summary>測定値単位</summary>
        Unit Unit { get; set; }
    }
}
