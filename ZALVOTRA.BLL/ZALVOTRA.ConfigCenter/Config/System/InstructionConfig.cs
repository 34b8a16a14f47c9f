using System.Collections.Generic;

namespace ZALVOTRA.ConfigCenter.Config.System
{
    /// <summary>
    /// 厂家指令集列表（Mfr/Instruction）：名称、是否可用、指令集程序集路径（空为内置 SCPI）。
    /// </summary>
    public class InstructionConfig
    {
        public List<InstructionItem> Items { get; set; } = new List<InstructionItem> { new InstructionItem { Name = "SCPI", Enable = true, Dll = string.Empty } };
    }

    public class InstructionItem
    {
        public string Name { get; set; }
        public bool Enable { get; set; }
        public string Dll { get; set; } = string.Empty;
    }
}
