using System.Windows;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Windows.UI
{
    /// <summary>
    /// Creates the window exported under the key, sets the view model as its data context, closes it
    /// when the view model asks (with the requested dialog result), and tells the view model when it
    /// has closed.
    /// </summary>
    public class UIVisualizer : IUIVisualizer
    {
        public bool? Show(string key, object viewModel)
        {
            Window window = CreateWindow(key, viewModel, false);
            window.Show();
            return true;
        }

        public bool? ShowDialog(string key, object viewModel)
        {
            return ShowDialog(key, viewModel, null);
        }

        /// <summary>
        /// Without an owner the active window owns the dialog.
        /// </summary>
        public bool? ShowDialog(string key, object viewModel, Window owner)
        {
            Window window = CreateWindow(key, viewModel, true, owner);
            return window.ShowDialog();
        }

        private static Window CreateWindow(string key, object viewModel, bool isModal, Window owner = null)
        {
            Type type = ExportedTypes.Find<ExportUIVisualizerAttribute>(key, a => a.Key);
            var window = (Window)Activator.CreateInstance(type);
            window.DataContext = viewModel;
            owner = owner ?? Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (owner != null && owner != window)
                window.Owner = owner;
            if (viewModel is ViewModel vm)
            {
                EventHandler<CloseRequestEventArgs> onCloseRequest = (s, e) =>
                {
                    if (isModal && e.Result.HasValue)
                        window.DialogResult = e.Result;
                    else
                        window.Close();
                };
                vm.CloseRequest += onCloseRequest;
                window.Closed += (s, e) =>
                {
                    vm.CloseRequest -= onCloseRequest;
                    vm.OnClosed(e);
                };
            }
            return window;
        }
    }
}
