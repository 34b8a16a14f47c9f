/*
 * Returns the native NNG library path as reported by the wrapper.
 */
namespace ZALVOTRA.NngComm.Protocols
{
    public class Test
    {
        public static string GetDLLPath()
        {
            return Obdalio.NNG.NNG.GetNngDLLPath();
        }
    }
}
