using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using PrinoTo.Framework.AppServices;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// حول فهرس العنصر إلى عمود
    /// </summary>
    public class GridIndexToColumnConverter : IMultiValueConverter
    {
        /// <summary>
        /// حول فهرس العنصر إلى عمود
        /// </summary>
        /// <param name="values">تخزين يحتوي فهرس العنصر</param>
        /// <param name="targetType">نوع التخزين</param>
        /// <param name="parameter">عدد الكتل في الصفحة</param>
        /// <param name="culture">اللغة الثقافية</param>
        /// <returns>رقم العمود</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first binding value is the item and the second is the collection holding it; if
            // either is null, the item goes in column 0.
            if (values[0] == null || values[1] == null)
                return 0;
            int pageSize = 1;
            int resInt = 0;
            // A parameter that parses to a non-zero integer sets the column count. Otherwise the
            // shared ResizeService column count is used.
            if (parameter != null && int.TryParse(parameter.ToString(), out resInt) && resInt != 0)
            {
                pageSize = resInt;
            }
            else
            {
                pageSize = ResizeService._ColumnCount;
            }
            // A non-zero int in a third binding value overrides both the parameter and the shared
            // count. This lets the column count be bound live.
            if (values.Count() == 3)
            {
                object objectPar = values[2];
                if (objectPar is int && (int)objectPar != 0)
                {
                    pageSize = (int)objectPar;
                }
            }
            if (values[1] is IEnumerable<object> ls)
            {
                // IndexOf uses Equals, so an item missing from the list gets -1. Then -1 %
                // pageSize is -1, not a valid column.
                List<object> collection = ls.ToList();
                object o = values[0];
                int index = collection.IndexOf(o);

                int indexcolm = index % pageSize;
                return indexcolm;
            }
            else
            {
                try
                {
                    IList collection = values[1] as IList;
                    if (collection == null || collection.Count == 0)
                        return 0;
                    object o = values[0];

                    int index = 0;
                    for (int i = 0; i < collection.Count; i++)
                    {
                        // Here a match is found by equal hash codes, not by Equals. If nothing
                        // matches, index stays 0 and the item goes in column 0.
                        if (o.GetHashCode() == collection[i].GetHashCode())
                        {
                            index = i;
                            break;
                        }
                    }

                    // Example: with 3 columns, index 7 gives 7 % 3 = column 1.
                    int indexcolm = index % pageSize;
                    return indexcolm;
                }
                catch
                {
                    // Any exception while reading the list puts the item in column 0.
                    return 0;
                }
            }
        }

        /// <summary>
        /// قيمة التحويل العكسي
        /// </summary>
        /// <param name="value">القيمة المراد تحويلها</param>
        /// <param name="targetTypes">أنواع الهدف</param>
        /// <param name="parameter">معامل التحويل</param>
        /// <param name="culture">اللغة الثقافية</param>
        /// <returns>القيم المحولة</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
