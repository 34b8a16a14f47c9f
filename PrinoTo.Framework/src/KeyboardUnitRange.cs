/*
 * Bindable range made of lower and upper bounds plus a unit symbol, described as text such as
 * "(0~10) V". Lower, Upper and Symbol store their values through SetPropertyValue. UnitRangDesc,
 * RefreshDesc and ToString all build the same text, and return it empty when either bound is NaN
 * or both bounds are 0.
 */
using PrinoTo.Windows.Mvvm;
using Newtonsoft.Json;

namespace PrinoTo.Framework
{
    public class KeyboardUnitRange : ViewModel
    {
        private double _Lower;
        private double _Upper;

        public double Lower
        {
            get
            {
                return _Lower;
            }
            set
            {
                SetPropertyValue(ref _Lower, value, () => Lower);
            }
        }
        public double Upper
        {
            get
            {
                return _Upper;
            }
            set
            {
                SetPropertyValue(ref _Upper, value, () => Upper);
            }
        }

        private string _Symbol;
        public string Symbol
        {
            get
            {
                return this._Symbol;
            }
            set
            {
                this.SetPropertyValue(ref this._Symbol, value, () => this.Symbol);
            }
        }

        private string _UnitRangDesc;
        /// <summary>
        /// Newtonsoft.Json leaves this property out of serialization. Its getter rebuilds the text
        /// from the current bounds and Symbol on every read.
        /// </summary>
        [JsonIgnore]
        public string UnitRangDesc
        {
            get
            {
                if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
                {
                    return string.Empty;
                }
                else
                {
                    return "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + Symbol;
                }
            }
            set
            {
                SetPropertyValue(ref _UnitRangDesc, value, () => UnitRangDesc);
            }
        }

        /// <summary>
        /// Setting Lower, Upper or Symbol does not touch UnitRangDesc. This method assigns the
        /// rebuilt text through that setter, handing it to SetPropertyValue, so call it after
        /// changing the bounds or the symbol.
        /// </summary>
        public void RefreshDesc()
        {
            if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
            {
                UnitRangDesc = string.Empty;
            }
            else
            {
                UnitRangDesc = "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + Symbol;
            }
        }

        /// <summary>
        /// Bounds print with the current culture, so 1.5 may appear as "1,5" in some cultures.
        /// </summary>
        public override string ToString()
        {
            if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
            {
                return string.Empty;
            }
            else
            {
                return "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + Symbol;
            }
        }

    }

}
