/*
 * Maps each remote command to the function that builds its response. The static table starts
 * empty, so a command can run only after an entry for it is added.
 */
using System;
using System.Collections.Generic;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Remote;

namespace ZALVOTRA.BLL.Nng
{
    /// <summary>
    /// 远程命令表：NngRemoteCommandExecute 按命令号查找处理函数；未登记的命令由索引器抛出 KeyNotFoundException。
    /// </summary>
    public class RemoteCommands
    {
        public static Dictionary<NngRemoteCommand, Func<NngRemoteRequest, NngRemoteResponse>> Commands { get; } = new Dictionary<NngRemoteCommand, Func<NngRemoteRequest, NngRemoteResponse>>();
    }
}
