using System.ComponentModel;
using PrinoTo.Core.Extensions;

namespace PrinoTo.Models
{
    /// <summary>
    ///  the prefix and suffix layout, one of 5 different types:
    ///  text only, date only, text + date, date + text, text + date + text
    /// </summary>
    public class PrefixSuffix : INotifyPropertyChanged
    {
        public PrefixSuffix()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }
        /// <summary>
        /// The built-in list uses 100, 200, 300, 400 and 500; SerialNumber.PrefixID and SuffixID
        /// store these values.
        /// </summary>
        public int PrefixSuffixID
        {

            get { return this.GetBackingValue(() => PrefixSuffixID); }
            set { this.SetBackingValue(() => PrefixSuffixID, value); }
        }
        public string Name
        {

            get { return this.GetBackingValue(() => Name); }
            set { this.SetBackingValue(() => Name, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// List controls without a display path show this text. Returns null while Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
