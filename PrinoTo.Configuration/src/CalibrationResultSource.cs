namespace PrinoTo.Configuration
{
    /// <summary>
    /// Where a calibration result came from, by id and name.
    /// </summary>
    public class CalibrationResultSource
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
