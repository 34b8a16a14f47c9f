/*
 * Request carrying a module id and the reading rate to set.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    /// <summary>
    /// 设置模块（按 Id）的读数速率。
    /// </summary>
    public class NngSetReadingRate
    {
        public string Id { get; set; }
        public int ReadRate { get; set; }
    }
}
