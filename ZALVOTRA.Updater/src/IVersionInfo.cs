namespace ZALVOTRA.Updater
{
    /// <summary>
    /// An update package: its version text and the file that carries it.
    /// </summary>
    public interface IVersionInfo
    {
        string GetVersionStr();

        string Path { get; }
    }
}
