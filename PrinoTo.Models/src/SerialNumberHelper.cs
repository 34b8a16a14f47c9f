using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PrinoTo.Models
{
    /// <summary>
    /// this is a helper class for SN field and value level
    /// This class provides the built in lists used to build the part before serial number (prefix)
    /// and the part after serial number (suffix):
    /// serial fields, serial types, prefix/suffix layouts and date identifiers with their formats.
    /// Prefix/Suffix layouts: text, date, text+date, date+text, text+date+text
    /// Identifiers: year, year+month, year+month+day, each with several date formats.
    /// </summary>
    public class SerialNumberHelper
    {
        /// <summary>
        /// list of Serial field
        /// </summary>
        private static List<SerialField> _SerialFieldList;
        /// <summary>
        /// Created on first read and then cached. Every later read returns the same list instance,
        /// so a change one caller makes to it is seen by all callers.
        /// </summary>
        public static List<SerialField> SerialFieldList
        {
            get
            {
                if (_SerialFieldList == null)
                {
                    LoadSerialFields();
                }
                return _SerialFieldList;
            }
        }
        /// <summary>
        ///  Load the SN Fields
        /// </summary>
        /// <returns>the SN Fields</returns>
        public static List<SerialField> LoadSerialFields()
        {
            // Returns the cached list when one exists; only the overload called with reload true
            // rebuilds it.
            return LoadSerialFields(false);
        }
        /// <summary>
        ///  Load the SN Fields by reload
        /// </summary>
        /// <param name="reload">true: reload false: not reload</param>
        /// <returns>the SN Fields</returns>
        public static List<SerialField> LoadSerialFields(bool reload)
        {
            // With reload true a new list replaces the cache. Anyone still holding the old list
            // keeps the old entries, while the property returns the new list from then on.
            if (!reload && _SerialFieldList != null)
            {
                return _SerialFieldList;
            }
            _SerialFieldList = new List<SerialField>();
            // Each field carries the serial type it belongs to: the custom number goes with DUT
            // (100), the reference number with ReferenceSensor (200).
            _SerialFieldList.Add(new SerialField() { SerialFieldID = SerialField.CustomNumber, SerialTypeID = SerialType.DUT, Name = "SN_CustomNumber" });
            _SerialFieldList.Add(new SerialField() { SerialFieldID = SerialField.ReferenceNo, SerialTypeID = SerialType.ReferenceSensor, Name = "SN_ReferenceNo" });

            return _SerialFieldList;
        }
        /// <summary>
        /// get the serial field by id
        /// </summary>
        /// <param name="classID">
        /// serial field id
        /// </param>
        /// <returns>
        /// the serial field
        /// </returns>
        public static SerialField GetSerialField(int classID)
        {
            // Returns the first field with this id in list order, or null when none matches; a
            // later entry with a duplicate id is never returned.
            var serialFields = SerialFieldList.Where(s => s.SerialFieldID == classID);
            if (serialFields == null)
            {
                return null;
            }
            var serialFieldArray = serialFields.ToArray();
            return serialFieldArray.Length == 0 ? null : serialFieldArray[0];
        }

        /// <summary>
        ///  list of Serial type
        /// </summary>
        private static List<SerialType> _SerialTypeList;
        /// <summary>
        /// Same lazy caching and shared instance as SerialFieldList.
        /// </summary>
        public static List<SerialType> SerialTypeList
        {

            get
            {
                if (_SerialTypeList == null)
                {
                    LoadSerialTypes();
                }
                return _SerialTypeList;
            }

        }
        /// <summary>
        ///  Load the SN Types
        /// </summary>
        /// <returns> the SN Types</returns>
        public static List<SerialType> LoadSerialTypes()
        {
            return LoadSerialTypes(false);
        }
        /// <summary>
        ///  Load the SN Types by reload
        /// </summary>
        /// <param name="reload">true: reload  false: not reload</param>
        /// <returns> the SN Types</returns>
        public static List<SerialType> LoadSerialTypes(bool reload)
        {
            if (!reload && _SerialTypeList != null)
            {
                return _SerialTypeList;
            }
            _SerialTypeList = new List<SerialType>();
            // These ids are the same constants that SerialField.SerialTypeID points at, so
            // GetSerialType can find a field's type.
            _SerialTypeList.Add(new SerialType() { SerialTypeID = SerialType.DUT, Name = "SN_DUT" });
            _SerialTypeList.Add(new SerialType() { SerialTypeID = SerialType.ReferenceSensor, Name = "SN_ReferenceSensor" });

            return _SerialTypeList;
        }
        /// <summary>
        /// get the serial type by id 
        /// </summary>
        /// <param name="classID">serial type id</param>
        /// <returns>the serial type</returns>
        public static SerialType GetSerialType(int classID)
        {
            // First match in list order, or null when the id is unknown.
            var serialTypes = SerialTypeList.Where(s => s.SerialTypeID == classID);
            if(serialTypes == null)
            {
                return null;
            }
            var serialTypeArray = serialTypes.ToArray();
            return serialTypeArray.Length == 0 ? null : serialTypeArray[0];
        }

        /// <summary>
        /// list of prefix and suffix
        /// </summary>
        private static List<PrefixSuffix> _PrefixSuffixList;
        public static List<PrefixSuffix> PrefixSuffisList
        {
            get
            {
                if (_PrefixSuffixList == null)
                    LoadPrefixSuffixs();
                return _PrefixSuffixList;
            }
        }
        /// <summary>
        ///  Load the prefix and suffix
        /// </summary>
        /// <returns>list of built in prefix and suffix</returns>
        public static List<PrefixSuffix> LoadPrefixSuffixs()
        {
            return LoadPrefixSuffixs(false);
        }
        /// <summary>
        ///  Load the prefix and suffix by reload
        /// </summary>
        /// <param name="reload">true: reload false: not reload</param>
        /// <returns>list of built in prefix and suffix</returns>
        public static List<PrefixSuffix> LoadPrefixSuffixs(bool reload)
        {
            if (!reload && _PrefixSuffixList != null)
            {
                return _PrefixSuffixList;
            }
            _PrefixSuffixList = new List<PrefixSuffix>();
            // Ids step by 100 in the order text, date, text+date, date+text, text+date+text.
            // SerialNumber.PrefixID and SuffixID hold these values.
            _PrefixSuffixList.Add(new PrefixSuffix() { PrefixSuffixID = 100, Name = "SN_Text" });
            _PrefixSuffixList.Add(new PrefixSuffix() { PrefixSuffixID = 200, Name = "SN_Date" });
            _PrefixSuffixList.Add(new PrefixSuffix() { PrefixSuffixID = 300, Name = "SN_Text_Date" });
            _PrefixSuffixList.Add(new PrefixSuffix() { PrefixSuffixID = 400, Name = "SN_Date_Text" });
            _PrefixSuffixList.Add(new PrefixSuffix() { PrefixSuffixID = 500, Name = "SN_Text_Date_Text" });
            return _PrefixSuffixList;
        }
        /// <summary>
        ///  get prefix and suffix by id
        /// </summary>
        /// <param name="classID">prefix and suffix id</param>
        /// <returns>prefix and suffix</returns>
        public static PrefixSuffix GetPrefixSuffix(int classID)
        {
            // First match in list order, or null when the id is unknown.
            var prefSuffixs = PrefixSuffisList.Where(p => p.PrefixSuffixID == classID);
            if (prefSuffixs == null)
            {
                return null;
            }
            var prefSuffixArray = prefSuffixs.ToArray();
            return prefSuffixArray.Length == 0 ? null : prefSuffixArray[0];
        }

        /// <summary>
        ///  the Identifier identifies year, year and month, or year, month and day
        /// </summary>
        private static List<Identifier> _IdentifierList;

        /// <summary>
        ///  list of Identifier
        /// </summary>
        public static List<Identifier> IdentifierList
        {
            get
            {
                if (_IdentifierList == null)
                    LoadIdentifiers();
                return _IdentifierList;
            }
        }
        /// <summary>
        /// Load Identifiers
        /// </summary>
        /// <returns> 
        ///  built in identifiers: year, year and month, year month and day
        /// </returns>
        public static List<Identifier> LoadIdentifiers()
        {
            return LoadIdentifiers(false);
        }
        /// <summary>
        /// Load Identifiers by reload
        /// </summary>
        /// <param name="reload">true: reload false: not reload</param>
        /// <returns>
        /// built in identifiers with different formats:
        ///  2 for year: yy or yyyy
        ///  4 for year and month: yyMM, yyyyMM, MMyy, MMyyyy
        ///  4 for year, month and day: yyMMdd, MMddyy, yyyyMMdd, MMddyyyy
        /// </returns> 
        public static List<Identifier> LoadIdentifiers(bool reload)
        {
            if (!reload && _IdentifierList != null)
            {
                return _IdentifierList;
            }
            // A style id is the identifier id times 1000 plus 100 per position; for example 200300
            // is 200 * 1000 + 300, the third style ("MMyy") of identifier 200. This keeps style
            // ids unique across all identifiers, which GetIdentifierStyle relies on because it
            // searches every identifier at once.
            _IdentifierList = new List<Identifier>();

            var year = new Identifier();
            year.IdentifierID = 100;
            year.Name = "SN_Year";

            var yearStyles = new ObservableCollection<IdentifierStyle>
            {
                new IdentifierStyle { Name = "yy", IdentifierStyleID = 100100 },
                new IdentifierStyle { Name = "yyyy", IdentifierStyleID = 100200 },
            };
            year.IdentifierStyleList = yearStyles;

            var yearMonth = new Identifier();
            yearMonth.IdentifierID = 200;
            yearMonth.Name = "SN_Year_Month";

            var yearMonthStyles = new ObservableCollection<IdentifierStyle>
            {
                new IdentifierStyle { Name = "yyMM", IdentifierStyleID = 200100 },
                new IdentifierStyle { Name = "yyyyMM", IdentifierStyleID = 200200 },
                new IdentifierStyle { Name = "MMyy", IdentifierStyleID = 200300 },
                new IdentifierStyle { Name = "MMyyyy", IdentifierStyleID = 200400 },

            };
            yearMonth.IdentifierStyleList = yearMonthStyles;


            var yearMonthDay = new Identifier();
            yearMonthDay.IdentifierID = 300;
            yearMonthDay.Name = "SN_Year_Month_Day";

            // These ids follow list position, not the order of the date parts, so 300200 is
            // "MMddyy" and 300300 is "yyyyMMdd".
            var yearMonthDayStyles = new ObservableCollection<IdentifierStyle>
            {
                new IdentifierStyle { Name = "yyMMdd", IdentifierStyleID = 300100 },
                new IdentifierStyle { Name = "MMddyy", IdentifierStyleID = 300200 },
                new IdentifierStyle { Name = "yyyyMMdd", IdentifierStyleID = 300300 },
                new IdentifierStyle { Name = "MMddyyyy", IdentifierStyleID = 300400 },

            };
            yearMonthDay.IdentifierStyleList = yearMonthDayStyles;
            // The list order is year, year+month, year+month+day.
            _IdentifierList.Add(year);
            _IdentifierList.Add(yearMonth);
            _IdentifierList.Add(yearMonthDay);
            return _IdentifierList;
        }
        /// <summary>
        /// get Identifier by id
        /// </summary>
        /// <param name="classID">identifier id</param>
        /// <returns>identifier</returns>
        public static Identifier GetIdentifier(int classID)
        {
            // First match in list order, or null when the id is unknown.
            var identifiers = IdentifierList.Where(t => t.IdentifierID == classID);
            if (identifiers == null)
            {
                return null;
            }
            var identifiersArray = identifiers.ToArray();
            return identifiersArray.Length == 0 ? null : identifiersArray[0];
        }
        /// <summary>
        ///  get identifier style by id
        /// </summary>
        /// <param name="styleID">identifier style id</param>
        /// <returns>identifier style</returns>
        public static IdentifierStyle GetIdentifierStyle(int styleID)
        {
            // Flattens the styles of all identifiers, so the caller need not know which identifier
            // a style belongs to. An identifier whose IdentifierStyleList is null makes the
            // enumeration throw.
            var indentifierStyles = from t in IdentifierList
                                    from s in t.IdentifierStyleList
                                    let a = new
                                    {
                                        t,
                                        s
                                    }
                                    where a.s.IdentifierStyleID == styleID
                                    select a.s;

            if (indentifierStyles == null)
            {
                return null;
            }
            // First match across all identifiers, or null when no style has this id.
            var indentifierStyleArray = indentifierStyles.ToArray();
            return indentifierStyleArray.Length == 0 ? null : indentifierStyleArray[0];
        }
        /// <summary>
        /// insert the separator after each date part that is not the last one
        /// </summary>
        /// <param name="format"></param>
        /// <param name="sepertor"></param>
        /// <returns>date format</returns>
        public static string TransferDataFormat(string format, string sepertor)
        {
            // With separator "-", "yyMMdd" becomes "yy-MM-dd", "MMyyyy" becomes "MM-yyyy" and
            // "yyyyMM" becomes "yyyy-MM"; single parts "yy" and "yyyy" come back unchanged. A null
            // or empty separator leaves the format unchanged, and a null format throws.
            if (format.Contains("yyyy") && !format.EndsWith("yyyy"))
            {
                // Replace acts on every occurrence, so a part that appears twice gets a separator
                // after each copy.
                format = format.Replace("yyyy", "yyyy" + sepertor);
            }
            else if (format.Contains("yy") && !format.EndsWith("yy"))
            {
                // This is an else branch because "yy" is inside "yyyy". After "yyyy-MM" it would
                // match again and give "yy-yy--MM".
                format = format.Replace("yy", "yy" + sepertor);
            }
            // Each EndsWith test sees the format as already changed, so only the part that ends
            // the original format is left without a separator. For "MMddyyyy" the year test finds
            // "yy" at the end, and the result with "-" is "MM-dd-yyyy".
            if (format.Contains("MM") && !format.EndsWith("MM"))
            {
                format = format.Replace("MM", "MM" + sepertor);
            }

            if (format.Contains("dd") && !format.EndsWith("dd"))
            {
                format = format.Replace("dd", "dd" + sepertor);
            }
            return format;
        }
    }
}
