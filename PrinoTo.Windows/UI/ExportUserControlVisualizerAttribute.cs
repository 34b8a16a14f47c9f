namespace PrinoTo.Windows.UI
{
    /// <summary>
    /// Exports a user control under a key for IUserControlVisualizer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportUserControlVisualizerAttribute : Attribute
    {
        public ExportUserControlVisualizerAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
