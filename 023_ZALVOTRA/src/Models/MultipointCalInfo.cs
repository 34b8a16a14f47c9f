namespace ZALVOTRA
{
    /// <summary>
    /// 多点校准点信息, as returned by ICalibrationModule's point readers.
    /// </summary>
    public class MultipointCalInfo
    {
    }
}
