// Stand-in for Obdalio.Platform.Aaeon.EApi, the board's embedded-API library (init/uninit). No board here:
// initialising always reports success and does nothing.
using Obdalio.Platform.Aaeon.Structures;

namespace Obdalio.Platform.Aaeon
{
    public static class EApi
    {
        public static EApiStatus EApiLibInitialize(bool force) => EApiStatus.Success;

        public static EApiStatus EApiLibUnInitialize() => EApiStatus.Success;
    }
}
