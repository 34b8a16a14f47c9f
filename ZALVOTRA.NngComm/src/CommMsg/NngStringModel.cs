/*
 * Wraps one string for transport; it is null until set.
 */
namespace ZALVOTRA.NngComm.CommMsg
{
    public class NngStringModel
    {
        public string StringValue { set; get; }
    }
}
