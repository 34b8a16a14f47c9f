/*
 * A string-to-string parameter map plus a SaveConfig flag that stays true unless cleared.
 */
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.SetUp
{
    public class NngSetUpParameters
    {
        public bool SaveConfig = true;
        public Dictionary<string,string> Parameters = new Dictionary<string,string>();
    }
}
