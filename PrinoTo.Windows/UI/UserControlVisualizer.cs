/*
 * Finds the UserControl class exported under the key through ExportedTypes and makes a new
 * instance with its parameterless constructor; an unknown key throws KeyNotFoundException.
 */
using System.Windows.Controls;
using PrinoTo.Windows.Interfaces;

namespace PrinoTo.Windows.UI
{
    public class UserControlVisualizer : IUserControlVisualizer
    {
        public UserControl CreateUserControl(string key)
        {
            Type type = ExportedTypes.Find<ExportUserControlVisualizerAttribute>(key, a => a.Key);
            return (UserControl)Activator.CreateInstance(type);
        }
    }
}
