namespace PrinoTo.Configuration
{
    public enum CalibrationResultSource
    {
        Local = 0,
        Download = 1,
    }
}
