using Selbera.Domain;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// How one kind of measured value is shown: its unit and decimal digits.
    /// (Kept with the models: PrinoTo.Configuration does not reference Selbera.Domain.)
    /// </summary>
    public class MeasureInfoConfig
    {
        public MeasureType MeasureType { get; set; }

        public Unit Unit { get; set; }

        public int DecimalDigits { get; set; }
    }
}
