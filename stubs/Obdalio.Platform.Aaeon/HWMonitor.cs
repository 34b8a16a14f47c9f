// Stand-in for Obdalio.Platform.Aaeon.HWMonitor, the board's hardware monitor (temperatures, voltages). No board
// here: it only records whether it was started.
namespace Obdalio.Platform.Aaeon
{
    public static class HWMonitor
    {
        public static bool IsRunning { get; private set; }

        public static void Start() => IsRunning = true;

        public static void Stop() => IsRunning = false;
    }
}
