/*
 * Technical indicator that keeps free-form text indicators as string key–value pairs, starting
 * from an empty dictionary.
 */
using System.Collections.Generic;

namespace PrinoTo.MetrologyBase.TechnicalIndicator
{
    public class GeneralTechnicalIndicator : TechnicalIndicatorBase
    {
        public Dictionary<string, string> TextIndicators { get; set; }
        public GeneralTechnicalIndicator()
        {
            TextIndicators = new Dictionary<string, string>();
        }
    }
}
