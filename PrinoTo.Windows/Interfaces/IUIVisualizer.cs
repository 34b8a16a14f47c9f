using System.Windows;

namespace PrinoTo.Windows.Interfaces
{
    /// <summary>
    /// Shows the window exported under a key (ExportUIVisualizer) with a view model as its data context.
    /// </summary>
    public interface IUIVisualizer
    {
        bool? Show(string key, object viewModel);

        bool? ShowDialog(string key, object viewModel);

        bool? ShowDialog(string key, object viewModel, Window owner);
    }
}
