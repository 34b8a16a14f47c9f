namespace PrinoTo.Windows.UI
{
    /// <summary>
    /// Exports a window under a key for IUIVisualizer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportUIVisualizerAttribute : Attribute
    {
        public ExportUIVisualizerAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
