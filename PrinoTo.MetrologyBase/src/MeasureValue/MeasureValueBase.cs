/*
 * Abstract, serializable view-model base for measured values; it adds no members of its own.
 */
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.MetrologyBase.MeasureValue
{
    [System.Serializable]
    public abstract class MeasureValueBase : SimpleViewModel
    {
    }
}
