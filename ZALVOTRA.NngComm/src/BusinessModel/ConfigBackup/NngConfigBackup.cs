/*
 * Reply message naming a configuration backup and the password role of whoever asks for it.
 */
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.NngComm.BusinessModel.ConfigBackup
{
    /// <summary>
    /// 配置备份/恢复：备份名与操作者权限；回复时带回原请求。
    /// </summary>
    public class NngConfigBackup : NngReplyMsg
    {
        public string Name { get; set; } = string.Empty;
        public PasswordRole Role { get; set; }
    }
}
