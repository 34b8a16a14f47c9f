/*
 * Request pairing a module id with filter settings, created with default values.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// 设置模块（按 Id）的滤波。
    /// </summary>
    public class NngSetFilter
    {
        public string Id { get; set; }
        public NngFilter Filter { get; set; } = new NngFilter();
    }
}
