using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// A module's channel: its functional items (ranges), the selected one and its parameters.
    /// </summary>
    public class ModuleChannel
    {
        public int selectIndex { get; set; }
        public NngModuleRange UnionRange { get; set; }
        public NngModuleParameters ModuleParameters { get; set; } = new NngModuleParameters();
        public List<ModuleFunctionalItem> FunctionalItems { get; set; } = new List<ModuleFunctionalItem>();
    }
}
