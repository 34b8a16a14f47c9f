namespace ZALVOTRA
{
    /// <summary>
    /// A record file handed to the diagnostic detail screen.
    /// </summary>
    public class XFileInfo
    {
    }
}
