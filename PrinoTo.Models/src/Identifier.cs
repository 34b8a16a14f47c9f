/*
 * Models a date identifier: an ID, a display name and its list of IdentifierStyle formats. Each
 * property keeps its value through the GetBackingValue and SetBackingValue extensions, keyed by a
 * lambda that names the property. ToString returns Name so that list controls can show it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using PrinoTo.Core.Extensions;

namespace PrinoTo.Models
{
    /// <summary>
    ///  the identifier contains three different types, each with different formats:
    ///  year, year and month, year month and day
    /// </summary>
    public class Identifier : INotifyPropertyChanged
    {
        public Identifier()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }
        public int IdentifierID
        {

            get { return this.GetBackingValue(() => IdentifierID); }
            set { this.SetBackingValue(() => IdentifierID, value); }
        }

        public string Name
        {

            get { return this.GetBackingValue(() => Name); }
            set { this.SetBackingValue(() => Name, value); }
        }

        public ObservableCollection<IdentifierStyle> IdentifierStyleList
        {
            get { return this.GetBackingValue(() => IdentifierStyleList); }
            // Only assigning a whole new collection goes through SetBackingValue; adding or
            // removing styles in the existing ObservableCollection raises that collection's own
            // CollectionChanged events instead.
            set { this.SetBackingValue(() => IdentifierStyleList, value); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public override string ToString()
        {
            return Name;
        }
    }
}
