namespace Obdalio.Business.THModule.Commands
{
    /// <summary>Probe model, as told by its firmware version text.</summary>
    public enum HTModelCategory
    {
        Unkown,
        /// <summary>Stores a single calibration date.</summary>
        HC2A_S,
        Standard,
    }
}
