using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck.TestWindow
{
    /// <summary>
    /// Fills the screen with one plain colour after another so stuck or dead pixels show; a change
    /// past the last colour ends the test.
    /// </summary>
    public class DeadPixelViewModel : TestViewModelBase
    {
        private static readonly Brush[] Colors = { Brushes.Black, Brushes.White, Brushes.Red, Brushes.Lime, Brushes.Blue };

        private int _Index;

        public Brush Background => Colors[_Index];

        public RelayCommand ChangeColorCommand { get; }

        public DeadPixelViewModel(Action close)
            : base(close)
        {
            ChangeColorCommand = new RelayCommand(ChangeColor);
        }

        private void ChangeColor()
        {
            if (_Index + 1 >= Colors.Length)
            {
                End();
                return;
            }
            _Index++;
            OnPropertyChanged(nameof(Background));
        }
    }
}
