// Stand-in for NAudio.Wave.WaveOut (NAudio.WinForms package, not served here): the window-callback
// player is replaced by WinMM's event-callback player, which plays the same way. Only what PrinoTo.MaterialDesignThemesBase's
// SoundHelper calls.
namespace NAudio.Wave
{
    public class WaveOut
    {
        private readonly WaveOutEvent _player = new WaveOutEvent();

        public void Init(IWaveProvider waveProvider) => _player.Init(waveProvider);

        public void Play() => _player.Play();
    }
}
