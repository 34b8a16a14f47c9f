/*
 * Reply messages about language: feature settings with a default pressure type and a language
 * list, the current language, and a languages string.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngFeatrueConfig : NngReplyMsg
    {
        public string DefaultPressureType;
        public bool IsSupportPressureTypeChange;
        public List<string> Languages;
    }

    public class NngLanguage : NngReplyMsg
    {
        public string Language { get; set; }
    }

    public class NngLanguages : NngReplyMsg
    {
        public string Languages { get; set; }
    }
}
