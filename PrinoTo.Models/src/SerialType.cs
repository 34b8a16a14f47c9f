/*
 * Describes a serial type: an integer ID plus a display name, kept by the backing-value
 * extensions, with ToString returning Name.
 */
using System.ComponentModel;
using PrinoTo.Core.Extensions;


namespace PrinoTo.Models
{
    /// <summary>
    /// the serial type: reference sensor or DUT
    /// </summary>
    public class SerialType : INotifyPropertyChanged
    {
        /// <summary>
        /// These IDs go into SerialField.SerialTypeID and are matched by GetSerialType, which
        /// returns the first match, so they must stay distinct.
        /// </summary>
        public const int DUT = 100;
        public const int ReferenceSensor = 200;
        public SerialType()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }

        public int SerialTypeID
        {
            get { return this.GetBackingValue(() => SerialTypeID); }
            set { this.SetBackingValue(() => SerialTypeID, value); }
        }

        public string Name
        {

            get { return this.GetBackingValue(() => Name); }
            set { this.SetBackingValue(() => Name, value); }

        }
        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }
}
