// Stand-in for Obdalio.Platform.Aaeon.EApi, the board's embedded-API library (init/uninit). No board here:
// initialising always reports success and does nothing.
using Obdalio.Platform.Aaeon.Structures;

namespace Obdalio.Platform.Aaeon
{
    public static class EApi
    {
        public static bool IsInitialized { get; private set; }

        public static EApiStatus EApiLibInitialize(bool force)
        {
            IsInitialized = true;
            return EApiStatus.Success;
        }

        public static EApiStatus EApiLibUnInitialize()
        {
            IsInitialized = false;
            return EApiStatus.Success;
        }
    }
}
