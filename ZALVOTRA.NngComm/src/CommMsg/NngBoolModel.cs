/*
 * Wraps one bool for transport; the empty constructor satisfies the new() constraint that
 * GetNngModel requires.
 */
namespace ZALVOTRA.NngComm.CommMsg
{
    public class NngBoolModel
    {
        public bool boolValue { get; set; }
        public NngBoolModel(bool arg) { boolValue = arg; }
        public NngBoolModel()
        {
        }
    }
}
