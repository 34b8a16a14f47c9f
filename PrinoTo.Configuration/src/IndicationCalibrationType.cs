/*
 * Indication calibration timing relative to the test: before (0) or after (1).
 */
namespace PrinoTo.Configuration
{
    public enum IndicationCalibrationType
    {
        BeforeTest = 0,
        AfterTest = 1,
    }
}
