/*
 * Lists the remote instruction sets the manufacturer offers, and a missing file gets the two
 * factory entries.
 */
using System.Collections.Generic;

namespace ZALVOTRA.ConfigCenter.Config.System
{
    /// <summary>
    /// 厂家指令集列表（Mfr/Instruction）：名称、是否可用、指令集程序集路径（空为内置 SCPI）。
    /// 出厂：内置 SCPI 与 ZALVOTRA.Remote.Instruction.Paros745 的 Paros 745 指令集。
    /// </summary>
    public class InstructionConfig
    {
        /// <summary>
        /// The first entry has an empty Dll and the second names its assembly file. A stored list
        /// replaces both on reading.
        /// </summary>
        public List<InstructionItem> Items { get; set; } = new List<InstructionItem>
        {
            new InstructionItem { Name = "SCPI", Enable = true, Dll = string.Empty },
            new InstructionItem { Name = "Paros 745", Enable = true, Dll = "ZALVOTRA.Remote.Instruction.Paros745.dll" },
        };
    }

    public class InstructionItem
    {
        public string Name { get; set; }
        public bool Enable { get; set; }
        public string Dll { get; set; } = string.Empty;
    }
}
