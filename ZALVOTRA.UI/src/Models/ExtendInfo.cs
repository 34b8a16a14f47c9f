using PrinoTo.Windows.Mvvm;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// One extra reading shown under a channel card (max, min, average, rate, tare...). Tag keeps
    /// an item's identity across live updates; SortIndex sets its place.
    /// </summary>
    public class ExtendInfo : SimpleViewModel
    {
        public string Tag { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetPropertyValue(ref _name, value); }
        }

        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            set { SetPropertyValue(ref _fullName, value); }
        }

        private string _unit;
        public string Unit
        {
            get { return _unit; }
            set { SetPropertyValue(ref _unit, value); }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set { SetPropertyValue(ref _value, value); }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetPropertyValue(ref _isChecked, value); }
        }

        public int SortIndex { get; set; }

        private bool _isShowBorder = true;
        public bool IsShowBorder
        {
            get { return _isShowBorder; }
            set { SetPropertyValue(ref _isShowBorder, value); }
        }
    }
}
