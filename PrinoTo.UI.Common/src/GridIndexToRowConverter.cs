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
    /// Convierta el índice de elementos en número de fila
    /// </summary>
    public class GridIndexToRowConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convierta el índice de elementos en número de fila
        /// </summary>
        /// <param name="values">Colección que contiene índice de elementos</param>
        /// <param name="targetType">Tipo de destino</param>
        /// <param name="parameter"> Número de bloques por visualización de página</param>
        /// <param name="culture">cultura</param>
        /// <returns>número de fila</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first binding value is the item and the second is its collection; if either is
            // null, the item goes in row 0.
            if (values[0] == null || values[1] == null)
                return 0;
            int pageSize = 1;
            int resInt = 0;
            // A non-zero integer parameter is the column count; otherwise the shared ResizeService
            // count is used.
            if (parameter != null && int.TryParse(parameter.ToString(), out resInt) && resInt != 0)
            {
                pageSize = resInt;
            }
            else
            {
                pageSize = ResizeService._ColumnCount;
            }

            // A non-zero int in a third binding value overrides both sources above, so the row
            // layout can follow a bound column count.
            if (values.Count()==3)
            {
                object objectPar=values[2];
                if (objectPar is int && (int)objectPar != 0)
                {
                    pageSize= (int)objectPar;
                }

            }

            if (values[1] is IEnumerable<object> ls)
            {
                List<object> collection = ls.ToList();
                object o = values[0];
                // IndexOf uses Equals; a missing item gives -1, and -1 / pageSize floors to row
                // -1.
                int index = collection.IndexOf(o);
                // The division is done in double and then floored, so the row is the whole number
                // of full rows before the item. Example: index 7 with 3 columns gives floor(2.33)
                // = row 2.
                int indexrow = int.Parse(Math.Floor((double)index / pageSize).ToString());

                return indexrow;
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
                        // This branch matches by hash code rather than Equals. An item that is not
                        // found keeps index 0 and lands in row 0.
                        if (o.GetHashCode() == collection[i].GetHashCode())
                        {
                            index = i;
                            break;
                        }
                    }


                    int indexrow = int.Parse(Math.Floor((double)index / pageSize).ToString());
                    return indexrow;
                }
                catch
                {
                    // Any failure while walking the list puts the item in row 0.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Convertir una conversión inversa
        /// </summary>
        /// <param name="value">Valor a convertir</param>
        /// <param name="targetTypes">tipo de colección de destino</param>
        /// <param name="parameter">tercer parámetro</param>
        /// <param name="culture">cultura</param>
        /// <returns>valores de retorno</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
