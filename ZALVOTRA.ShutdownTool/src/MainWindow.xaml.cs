using System.Windows;

namespace ZALVOTRA.ShutdownTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// This is the shell window resolved from the container in CreateShell. Its XAML declares
        /// no content.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
