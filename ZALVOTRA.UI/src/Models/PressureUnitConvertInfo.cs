/*
 * Binds one row of the pressure conversion list. Unit text, converted value and selection raise
 * change notifications, so a row can be refreshed in place when a new conversion arrives.
 */
using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// One unit on the pressure unit conversion screen with the value converted into it.
    /// </summary>
    public class PressureUnitConvertInfo : SimpleViewModel
    {
        private string _convertPressureUnit;
        public string ConvertPressureUnit
        {
            get { return _convertPressureUnit; }
            set { SetPropertyValue(ref _convertPressureUnit, value); }
        }

        /// <summary>
        /// The numeric id behind ConvertPressureUnit raises no notification, so set it together
        /// with the text when the row is built.
        /// </summary>
        public int ConvertPressureUnitId { get; set; }

        private double _convertPressureValue;
        public double ConvertPressureValue
        {
            get { return _convertPressureValue; }
            set { SetPropertyValue(ref _convertPressureValue, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetPropertyValue(ref _isSelected, value); }
        }
    }
}
