namespace PrinoTo.Framework
{
    /// <summary>
    /// Window without its own taskbar entry, styled by the "ToolWindow" resource.
    /// </summary>
    public class ToolWindow : WindowBase
    {
        public ToolWindow()
        {
            ShowInTaskbar = false;
        }

        protected override string WindowStyleResourcesKey { get { return "ToolWindow"; } }
    }
}
