/*
 * Passes an NNG result code to the wrapper's NNGCheck.
 */
using Obdalio.NNG;

namespace ZALVOTRA.NngComm.Protocols
{
    public class NngFunction
    {
        public static void Check(int result)
        {
            NNG.NNGCheck(result);
        }
    }
}
