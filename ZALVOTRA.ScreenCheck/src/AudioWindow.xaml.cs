/*
 * Code-behind that loads its XAML and binds to an AudioViewModel given the window's Close method.
 */
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck
{
    public partial class AudioWindow : WindowBase
    {
        public AudioWindow()
        {
            InitializeComponent();
            DataContext = new AudioViewModel(Close);
        }
    }
}
