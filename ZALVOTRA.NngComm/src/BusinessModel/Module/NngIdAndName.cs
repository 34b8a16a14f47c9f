/*
 * Plain pair of string Id and Name with no logic.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class NngIdAndName
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
