/*
 * A probe measurement that holds several common measurements in one collection.
 */
using System.Collections.Generic;

namespace PrinoTo.Models.Interface
{
    public interface IMultipleMeasurement: IProbeMeasurement
    {
        /// <summary>測定値</summary>
        ICollection<ICommonMeasurement> Measurements { get; set; }
    }
}
