/*
 * Computes the zero-based grid row of an item from a multi-value binding of the item, its
 * collection and an optional column count. The row is the item's position divided by the column
 * count, rounded down, and a null item or collection gives row 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ElsaBex.Wpf.Converters
{
    public class GridIndexToRowConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int cols;

            if (values[0] == null | values[1] == null) return 0;

            cols = 1;
            int num = 0;
            // The column count defaults to 1, and a non-zero integer third value (for example "3")
            // replaces it.
            if (values.Length > 2 && values[2] != null && int.TryParse(values[2].ToString(), out num) && num != 0)
            {
                cols = num;
            }

            // When exactly three values are bound and the third is a non-zero boxed int, it replaces
            // the parsed column count as is.
            if (values.Count() == 3 && (values[2] is int) && (int)(values[2]) != 0) { cols = (int)(values[2]); }

            // Only sequences of reference types match here; collections such as a list of ints
            // fall through to the IList path.
            var items = values[1] as IEnumerable<object>;

            if (items == null)
            {
                try
                {
                    var ilist = values[1] as System.Collections.IList;

                    if (ilist == null || ilist.Count == 0) return 0;

                    var value = values[0];
                    int index = 0;
                    for (int i = 0; i < ilist.Count; i++)
                    {
                        // Items are matched by hash code, and when none matches, index stays 0, so
                        // row 0 is returned.
                        if (value.GetHashCode() == ilist[i].GetHashCode())
                        {
                            index = i;
                            break;
                        }
                    }

                    // For example, index 7 with 3 columns gives Math.Floor(7 / 3.0), which is row
                    // 2.
                    int row = int.Parse(Math.Floor(index / (double)cols).ToString());
                    return row;

                }

                catch { return 0; }
            }

            var itemsList = items.ToList();
            var objValue = values[0];
            // IndexOf returns -1 for a missing item, giving Math.Floor(-1 / 3.0), which is row -1.
            int indexValue = itemsList.IndexOf(objValue);
            return int.Parse(Math.Floor(indexValue / (double)cols).ToString());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
