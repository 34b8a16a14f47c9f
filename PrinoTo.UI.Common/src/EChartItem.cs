/*
 * Holds one category label with a numeric value; only Number raises PropertyChanged, so bound
 * views follow value changes but not Category changes.
 */
namespace PrinoTo.UI.Common
{
    using System.ComponentModel;
    public class EChartItem : INotifyPropertyChanged
    {
        public string Category { get; set; }

        private float _number = 0;

        public float Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Number"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
