/*
 * Request pairing a module id with the stability settings it should take.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// 设置模块（按 Id）的稳定判据。
    /// </summary>
    public class NngSetStability
    {
        public string Id { get; set; }
        public NngStability Stability { get; set; } = new NngStability();
    }
}
