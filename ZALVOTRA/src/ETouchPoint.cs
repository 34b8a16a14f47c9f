namespace ZALVOTRA
{
    /// <summary>
    /// Touch areas of the loading window. The values are the powers of two in the order the exit
    /// gesture must touch them: left top, right top, right bottom, left bottom, centre.
    /// </summary>
    public enum ETouchPoint : uint
    {
        Unknown = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 4,
        LeftBottom = 8,
        Center = 16
    }
}
