namespace ZALVOTRA.Remote
{
    /// <summary>
    /// What the .NET 6+ Windows Forms generator writes for ApplicationConfiguration; net48 has no generator.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
