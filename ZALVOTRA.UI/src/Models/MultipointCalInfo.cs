namespace ZALVOTRA
{
    /// <summary>
    /// 多点校准点信息, as returned by ICalibrationModule's point readers: the 1-based index, the
    /// reference (standard) value and the module's measured value at the point, in the module's
    /// unit; a value not known is NaN.
    /// </summary>
    public class MultipointCalInfo
    {
        public int Index { get; set; }

        public double RefValue { get; set; } = double.NaN;

        public double CalValue { get; set; } = double.NaN;
    }
}
