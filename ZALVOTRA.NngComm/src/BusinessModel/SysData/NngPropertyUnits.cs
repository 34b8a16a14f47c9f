/*
 * Reply message with a selected id and a list of units, each with flags for enabled, configured
 * and customized.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngUnits : NngReplyMsg
    {
        public int SelectedId { get; set; }
        /// <summary>
        /// A public field rather than a property, initialized to an empty list.
        /// </summary>
        public List<NngUnit> Units = new List<NngUnit>();
    }

    public class NngUnit
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Enable { get; set; } = false;
        public bool IsConfig { get; set; }
        public bool IsCustomized { get; set; } = false;
    }
}
