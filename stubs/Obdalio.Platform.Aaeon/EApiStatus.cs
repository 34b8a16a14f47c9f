// Stand-in for Obdalio.Platform.Aaeon.Structures.EApiStatus, the board library's result codes.
namespace Obdalio.Platform.Aaeon.Structures
{
    public enum EApiStatus
    {
        Success = 0,
        Error = 1,
    }
}
