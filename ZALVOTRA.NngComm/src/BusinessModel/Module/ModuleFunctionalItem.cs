/*
 * A module channel's functional item; it holds just its range, created empty.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    public class ModuleFunctionalItem
    {
        public NngModuleRange Range { get; set; } = new NngModuleRange();
    }
}
