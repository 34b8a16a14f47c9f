using System.Windows.Controls;

namespace PrinoTo.Windows.Interfaces
{
    /// <summary>
    /// Creates the user control exported under a key (ExportUserControlVisualizer).
    /// </summary>
    public interface IUserControlVisualizer
    {
        UserControl CreateUserControl(string key);
    }
}
