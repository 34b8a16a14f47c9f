using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;
using Selbera.Domain;
using PrinoTo.Core.Extensions;
using PrinoTo.Utils;
namespace PrinoTo.Models
{
    /// <summary>
    /// the serial number settings for SN field and value level
    /// </summary>
    public class SerialNumber : Entity, INotifyPropertyChanged
    {
        /// <summary>
        ///  provide Observable: Extension syle to wrap the property 
        /// </summary>
        public SerialNumber()
        {
            // Gives the backing-value extension a way to read the current PropertyChanged
            // delegate. Doing it in the constructor puts it in place before callers assign any
            // property.
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }
        /// <summary>
        /// for notification on data changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// the SN fieldID:
        /// there are two id supported:
        /// a. Custom Serial Number: SN_CustomNumber
        /// b. Reference Serial Number: SN_ReferenceNo
        /// </summary>
        public int? SerialFieldID
        {

            // Holds SerialField.CustomNumber (100) or ReferenceNo (200), and null means no field
            // is chosen. SerialNumberHelper.GetSerialField takes an int, so unwrap the value
            // before the lookup.
            get { return this.GetBackingValue(() => SerialFieldID); }
            set { this.SetBackingValue(() => SerialFieldID, value); }

        }
        /// <summary>
        /// the SN type ID
        /// there are two id supported: DUT and reference sensor
        /// </summary>
        public int? SerialTypeID
        {

            // Holds SerialType.DUT (100) or ReferenceSensor (200), and null means none is chosen.
            get { return this.GetBackingValue(() => SerialTypeID); }
            set { this.SetBackingValue(() => SerialTypeID, value); }
        }
        /// <summary>
        ///  the serial type name for display
        /// </summary>
       public string TypeID
        {
            // This is a display string, separate from the numeric SerialTypeID, and nothing in
            // this class keeps the two in step.
            get { return this.GetBackingValue(() => TypeID); }
            set { this.SetBackingValue(() => TypeID, value); }
        }

        /// <summary>
        /// the SN prefix ID.
        /// there are 5 option for prefix id:
        /// text only
        /// text + date
        /// Date only
        /// data+ text 
        /// Text + date + text
        /// </summary>
        public int? PrefixID
        {

            // Holds a PrefixSuffixID from 100 to 500, which SerialNumberHelper.GetPrefixSuffix
            // resolves.
            get { return this.GetBackingValue(() => PrefixID); }
            set { this.SetBackingValue(() => PrefixID, value); }

        }

        /// <summary>
        /// the prefix value
        /// </summary>
        public string Prefix
        {
            // The layout chosen by PrefixID decides whether a text part like this one is used at
            // all.
            get { return this.GetBackingValue(() => Prefix); }
            set { this.SetBackingValue(() => Prefix, value); }

        }

        /// <summary>
        /// this is to indicator the prefix identifier, could be year, year and month, or year month and day, and 
        /// each of them could have different format
        /// </summary>
        public int? PreIndentifierID
        {
            // Holds an IdentifierID: 100, 200 or 300.
            get { return this.GetBackingValue(() => PreIndentifierID); }
            set { this.SetBackingValue(() => PreIndentifierID, value); }

        }

        /// <summary>
        /// this is to indicator the prefix identifier style
        /// the identifier could have different format: 
        /// a. Year and month: "yyMM" 
        ///          "yyyyMM" 
        ///          "MMyy"
        ///          "MMyyyy"
        /// b. Year: "yy"
        ///          "yyyy"
        /// c. Year month and day:"yyMMdd"
        ///          "MMddyy"
        ///          "yyyyMMdd"
        ///          "MMddyyyy"
        /// </summary>
        public int? PreStyleID
        {
            // Holds an IdentifierStyleID such as 200300 ("MMyy"), whose leading digits name its
            // identifier. Nothing in this class checks that they agree with PreIndentifierID.
            get { return this.GetBackingValue(() => PreStyleID); }
            set { this.SetBackingValue(() => PreStyleID, value); }
        }

        /// <summary>
        /// indicator the identifier value
        /// </summary>
        public string PreIndentifierValue
        {
            get { return this.GetBackingValue(() => PreIndentifierValue); }
            set { this.SetBackingValue(() => PreIndentifierValue, value); }
        }

        /// <summary>
        /// indicator the reset value
        /// </summary>
        public bool? PreReset
        {
            // Nullable, so null is a third state beside true and false.
            get { return this.GetBackingValue(() => PreReset); }
            set { this.SetBackingValue(() => PreReset, value); }
        }
        /// <summary>
        ///  indicator the serial number original begin value
        /// </summary>
        public long DataBeginOrigin
        {

            get { return this.GetBackingValue(() => DataBeginOrigin); }
            set { this.SetBackingValue(() => DataBeginOrigin, value); }

        }
        /// <summary>
        ///  indicator the serial number begin value
        /// </summary>
        public long DataBegin
        {

            get { return this.GetBackingValue(() => DataBegin); }
            set { this.SetBackingValue(() => DataBegin, value); }

        }
    
        /// <summary>
        /// indicator the Incrementation number
        /// </summary>
        public long DataIncrement
        {

            get { return this.GetBackingValue(() => DataIncrement); }
            set { this.SetBackingValue(() => DataIncrement, value); }
        }
          /// <summary>
          ///  indicator the number of digits
          /// </summary>
        public int DataDigit
        {

            get { return this.GetBackingValue(() => DataDigit); }
            set { this.SetBackingValue(() => DataDigit, value); }
        }
        /// <summary>
        /// the SN suffix ID.
        /// there are 5 option for suffix id:
        /// text only
        /// text + date
        /// Date only
        /// data+ text 
        /// Text + date + text
        /// </summary>
        public int? SuffixID
        {
            // Takes the same values as PrefixID, which GetPrefixSuffix resolves.
            get { return this.GetBackingValue(() => SuffixID); }
            set { this.SetBackingValue(() => SuffixID, value); }
        }
        /// <summary>
        /// the suffix value
        /// </summary>
        public string Suffix
        {
            get { return this.GetBackingValue(() => Suffix); }
            set { this.SetBackingValue(() => Suffix, value); }

        }
        /// <summary>
        /// this is to indicator the suffix identifier, could be year, year and month, or year month and day, and 
        /// each of them could have different format
        /// </summary>
        public int? SuffIndentifierID
        {
            // Takes the same identifier ids as PreIndentifierID.
            get { return this.GetBackingValue(() => SuffIndentifierID); }
            set { this.SetBackingValue(() => SuffIndentifierID, value); }
        }
        /// <summary>
        /// this is to indicator the suffix identifier style
        /// the identifier could have different format: 
        /// a. Year and month: "yyMM" 
        ///          "yyyyMM" 
        ///          "MMyy"
        ///          "MMyyyy"
        /// b. Year: "yy"
        ///          "yyyy"
        /// c. Year month and day:"yyMMdd"
        ///          "MMddyy"
        ///          "yyyyMMdd"
        ///          "MMddyyyy"
        /// </summary>
        public int? SuffStyleID
        {
            // Takes the same style ids as PreStyleID, and nothing in this class ties them to
            // SuffIndentifierID.
            get { return this.GetBackingValue(() => SuffStyleID); }
            set { this.SetBackingValue(() => SuffStyleID, value); }
        }
        /// <summary>
        /// this is to indicator the suffix identifier value
        /// </summary>
        public string SuffIndentifierValue
        {
            get { return this.GetBackingValue(() => SuffIndentifierValue); }
            set { this.SetBackingValue(() => SuffIndentifierValue, value); }
        }
        /// <summary>
        /// this is to indicator the suffix identifier reset value
        /// </summary>
        public bool? SuffReset
        {
            get { return this.GetBackingValue(() => SuffReset); }
            set { this.SetBackingValue(() => SuffReset, value); }
        }
        /// <summary>
        ///  indicator the enable or disalbe for the serial number
        ///  prefix and suffix
        /// </summary>
        public bool? IsEnable
        {
            // Nullable, so code reading it must treat null separately from false.
            get { return this.GetBackingValue(() => IsEnable); }
            set { this.SetBackingValue(() => IsEnable, value); }

        }
        /// <summary>
        ///  for indicator Operator information
        /// </summary>
        public string Operator
        {
            get { return this.GetBackingValue(() => Operator); }
            set { this.SetBackingValue(() => Operator, value); }
        }
        /// <summary>
        ///  indicator prefix seperator, used before the serial number
        /// </summary>
        public string PreSeparator
        {
            get { return this.GetBackingValue(() => PreSeparator); }
            set { this.SetBackingValue(() => PreSeparator, value); }
        }
        /// <summary>
        /// indicator suffix seperator, used after the serial number
        /// </summary>
        public string SuffSeparator
        {
            get { return this.GetBackingValue(() => SuffSeparator); }
            set { this.SetBackingValue(() => SuffSeparator, value); }
        } 
        /// <summary>
        /// indicator date seperator for serial number
        /// </summary>
        public string DateSeparator
        {
            // Used as the separator argument of SerialNumberHelper.TransferDataFormat, "-" turns
            // "yyMMdd" into "yy-MM-dd".
            get { return this.GetBackingValue(() => DateSeparator); }
            set { this.SetBackingValue(() => DateSeparator, value); }
        }  
        /// <summary>
        /// SubType value
        /// </summary>
        public string SubType
        {
            get { return this.GetBackingValue(() => SubType); }
            set { this.SetBackingValue(() => SubType, value); }
        }
        public override string GetAttributes()
        {
            // The attributes are this whole settings object serialized by JsonSerializerHelper.
            return JsonSerializerHelper.SerializeToString(this);
        }
    }
}
