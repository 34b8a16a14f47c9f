using System.Media;
using CommunityToolkit.Mvvm.Input;

namespace ZALVOTRA.ScreenCheck.UI
{
    /// <summary>
    /// Plays a system sound on demand; the tester judges whether it was heard.
    /// </summary>
    public class AudioViewModel : TestViewModelBase
    {
        public RelayCommand PlayCommand { get; }

        public AudioViewModel(Action close)
            : base(close)
        {
            PlayCommand = new RelayCommand(() => SystemSounds.Asterisk.Play());
        }
    }
}
