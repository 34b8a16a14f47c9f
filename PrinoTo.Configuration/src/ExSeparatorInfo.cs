/*
 * Holds one date-separator choice. Setting IsCurrent raises PropertyChanged so bound views follow
 * the selection; setting Separator raises nothing.
 */
using System.ComponentModel;

namespace PrinoTo.Configuration
{
    /// <summary>
    /// 日期分隔符：one entry of SystemConfig.DateSeparators; IsCurrent marks the one in use.
    /// </summary>
    public class ExSeparatorInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Separator { get; set; }

        private bool _isCurrent;
        public bool IsCurrent
        {
            get { return _isCurrent; }
            set
            {
                // The event fires on every set, even when the value is unchanged.
                _isCurrent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCurrent)));
            }
        }
    }
}
