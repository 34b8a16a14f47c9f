// Stand-in for NAudio.Wave.WaveOut (NAudio.WinForms package, not served here): the window-callback
// player is replaced by WinMM's event-callback player, which plays the same way.
namespace NAudio.Wave
{
    public class WaveOut : IWavePlayer
    {
        private readonly WaveOutEvent _player = new WaveOutEvent();

        public event EventHandler<StoppedEventArgs> PlaybackStopped
        {
            add { _player.PlaybackStopped += value; }
            remove { _player.PlaybackStopped -= value; }
        }

        public PlaybackState PlaybackState => _player.PlaybackState;
        public float Volume { get => _player.Volume; set => _player.Volume = value; }
        public WaveFormat OutputWaveFormat => _player.OutputWaveFormat;

        public void Init(IWaveProvider waveProvider) => _player.Init(waveProvider);
        public void Play() => _player.Play();
        public void Pause() => _player.Pause();
        public void Stop() => _player.Stop();
        public void Dispose() => _player.Dispose();
    }
}
