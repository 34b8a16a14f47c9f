/*
 * Describes a serial number field: an ID, a display name and the ID of the serial type it belongs
 * to, each stored through the same backing-value extensions as the other models.
 */
using System.ComponentModel;
using PrinoTo.Core.Extensions;

namespace PrinoTo.Models
{
    /// <summary>
    /// the serial number field
    /// including custom serial number and reference serial number now. 
    /// </summary>
    public class SerialField : INotifyPropertyChanged
    {
        /// <summary>
        /// SerialNumberHelper pairs CustomNumber with SerialType.DUT and ReferenceNo with
        /// SerialType.ReferenceSensor when it builds its field list.
        /// </summary>
        public const int CustomNumber = 100;
        public const int ReferenceNo = 200;
        public SerialField()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }
        public int SerialFieldID
        {

            get { return this.GetBackingValue(() => SerialFieldID); }
            set { this.SetBackingValue(() => SerialFieldID, value); }

        }
        public string Name
        {

            get { return this.GetBackingValue(() => Name); }
            set { this.SetBackingValue(() => Name, value); }

        }

        public int SerialTypeID
        {
            get { return this.GetBackingValue(() => SerialTypeID); }
            set { this.SetBackingValue(() => SerialTypeID, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns Name unchanged, so a field whose Name was never set yields null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
