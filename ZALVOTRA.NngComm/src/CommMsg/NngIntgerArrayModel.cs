/*
 * Reply message holding an int array and its count; the sized constructor allocates n zeros, a
 * negative n throws OverflowException, and the empty constructor leaves the array null.
 */
namespace ZALVOTRA.NngComm.CommMsg
{
    public class NngIntgerArrayModel : NngReplyMsg
    {
        public int[] IntgerArrayValue { get; set; }
        public int Count { get; set; }
        public NngIntgerArrayModel()
        {
        }
        public NngIntgerArrayModel(int n)
        {
            this.Count = n;
            this.IntgerArrayValue = new int[n];
        }
    }
}
