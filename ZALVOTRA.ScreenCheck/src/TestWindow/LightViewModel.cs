/*
 * Backlight test view model. The constructor applies the first level, and each Next moves to the
 * following one. The close action handed to the base sets Levels[0] before calling the window's
 * own close.
 */
using CommunityToolkit.Mvvm.Input;
using Obdalio.Platform.Aaeon;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck.TestWindow
{
    /// <summary>
    /// Steps the backlight through its levels; ending the test puts the level back to full.
    /// </summary>
    public class LightViewModel : TestViewModelBase
    {
        private static readonly int[] Levels = { 100, 75, 50, 25 };

        private int _Index;

        public int Brightness => Levels[_Index];

        public RelayCommand NextCommand { get; }

        public LightViewModel(Action close)
            : base(() => { Backlight.SetBrightness(Levels[0]); close?.Invoke(); })
        {
            NextCommand = new RelayCommand(Next);
            Backlight.SetBrightness(Brightness);
        }

        private void Next()
        {
            // Modulo wraps the index: from 3 (25) it returns to 0 (100).
            _Index = (_Index + 1) % Levels.Length;
            Backlight.SetBrightness(Brightness);
            OnPropertyChanged(nameof(Brightness));
        }
    }
}
