/*
 * Code-behind that loads its XAML and binds a LightViewModel, which receives the window's Close
 * method.
 */
using ZALVOTRA.ScreenCheck.TestWindow;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck
{
    public partial class LightWindow : WindowBase
    {
        public LightWindow()
        {
            InitializeComponent();
            DataContext = new LightViewModel(Close);
        }
    }
}
