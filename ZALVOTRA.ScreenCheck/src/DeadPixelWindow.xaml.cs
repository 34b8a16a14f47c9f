/*
 * Code-behind that binds a DeadPixelViewModel, built with the window's Close method, and passes
 * left clicks on the window to it. The view model is kept in a field so the mouse handler can
 * reach its command.
 */
using System.Windows.Input;
using ZALVOTRA.ScreenCheck.TestWindow;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck
{
    public partial class DeadPixelWindow : WindowBase
    {
        private DeadPixelViewModel deadPixelViewModel;
        public DeadPixelWindow()
        {
            InitializeComponent();
            deadPixelViewModel = new DeadPixelViewModel(Close);
            DataContext = deadPixelViewModel;
        }

        /// <summary>
        /// A left click anywhere on the window runs ChangeColorCommand with a null parameter.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            deadPixelViewModel.ChangeColorCommand.Execute(null);
        }
    }
}
