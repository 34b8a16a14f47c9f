using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PrinoTo.Framework.AppServices;
using PrinoTo.Wpf.Helpers;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// Convierta el índice de elementos en número de columna
    /// </summary>
    public class IndexToColumnConverter : IValueConverter
    {
        /// <summary>
        /// Convierta el índice de elementos en número de columna
        /// </summary>
        /// <param name="value">Índice del elemento</param>
        /// <param name="targetType">Tipo de destino</param>
        /// <param name="parameter">Número de bloques por fila</param>
        /// <param name="culture">cultura</param>
        /// <returns>número de columna</returns>
        public object Convert(object value, Type targetType, object parameter,CultureInfo culture )
        {
            // A null index puts the item in column 0.
            if (value == null)
                return 0;
            int pageSize = 1;
            int resInt = 0;
            // The parameter is used only when it parses to a non-zero integer; otherwise the
            // shared ResizeService column count applies.
            if (parameter != null && int.TryParse(parameter.ToString(), out resInt) && resInt != 0)
            {
                pageSize = resInt;
            }
            else
            {
                pageSize = ResizeService._ColumnCount;
            }

            int i = 0;
            // A value that does not parse as an integer leaves i at 0, so the item falls into
            // column 0.
            int.TryParse(value.ToString(), out i);
            // Example: with 4 columns, index 10 gives 10 % 4 = column 2.
            int indexcolm = i % pageSize;
            return indexcolm;
        }

        /// <summary>
        /// Convertir una conversión inversa
        /// </summary>
        /// <param name="value">Valor a convertir</param>
        /// <param name="targetType">Tipo de destino</param>
        /// <param name="parameter">parámetro del tercer convertidor</param>
        /// <param name="culture">cultura</param>
        /// <returns>valor devuelto</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
