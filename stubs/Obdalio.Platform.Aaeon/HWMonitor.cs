// Stand-in for Obdalio.Platform.Aaeon.HWMonitor, the board's hardware monitor (temperatures, voltages). No board
// here: starting and stopping do nothing.
namespace Obdalio.Platform.Aaeon
{
    public static class HWMonitor
    {
        public static void Start() { }

        public static void Stop() { }
    }
}
