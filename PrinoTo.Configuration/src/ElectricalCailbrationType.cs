/*
 * Electrical quantities a calibration can cover, numbered 0 to 2.
 */
namespace PrinoTo.Configuration
{
    public enum ElectricalCailbrationType
    {
        Resistance = 0,
        Voltage = 1,
        Current = 2,
    }
}
