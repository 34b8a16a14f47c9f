/*
 * Infos is a public field that starts as an empty list of NngModuleInfo entries.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    // モジュールの情報を送る
    public class NngModuleInfos : NngReplyMsg
    {
        public List<NngModuleInfo> Infos = new List<NngModuleInfo>();
    }
}
