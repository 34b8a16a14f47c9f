using System.Windows;

namespace ZALVOTRA
{
    /// <summary>
    /// This program's application (Program.Main creates it through AppInitializer); views reach
    /// the running one as App.Current.
    /// </summary>
    public class App : Application
    {
    }
}
