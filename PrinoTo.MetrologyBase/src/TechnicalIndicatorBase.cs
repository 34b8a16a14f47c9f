/*
 * Abstract, serializable view-model root of all technical indicators, carrying an InterfaceID
 * string.
 */
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.MetrologyBase
{
    [System.Serializable]
    public abstract class TechnicalIndicatorBase : SimpleViewModel
    {
        public string InterfaceID { get; set; }




        public static TechnicalIndicatorBase CreateDefaultTechnicalIndicator(string systemDeviceID)
        {

            return null;
        }


    }
}
