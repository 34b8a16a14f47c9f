using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PrinoTo.Framework.AppServices;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// Convierta el índice de elementos en número de fila
    /// </summary>
    public class IndexToRowConverter : IValueConverter
    {
        /// <summary>
        /// Convierta el índice de elementos en número de fila
        /// </summary>
        /// <param name="value">Índice del elemento</param>
        /// <param name="targetType">Tipo de destino</param>
        /// <param name="parameter">Número de bloques por visualización de página</param>
        /// <param name="culture">cultura</param>
        /// <returns> número de fila</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null index puts the item in row 0.
            if (value == null)
                return 0;
            int pageSize = 1;
            int resInt = 0;
            // A non-zero integer parameter wins; otherwise the shared ResizeService column count
            // is used.
            if (parameter != null && int.TryParse(parameter.ToString(), out resInt) && resInt != 0)
            {
                pageSize = resInt;
            }
            else
            {
                pageSize=ResizeService._ColumnCount;

            }

            int i = 0;
            // A value that does not parse as an integer is treated as index 0, so the item lands
            // in row 0.
            int.TryParse(value.ToString(),out i);
            // The row is the index divided by the column count, rounded down. Example: index 10
            // with 4 columns gives floor(2.5) = row 2.
            int indexrow = int.Parse(Math.Floor((double)i / pageSize).ToString());
            return indexrow;

        }

        /// <summary>
        /// Convertir una conversión inversa
        /// </summary>
        /// <param name="value">Valor a convertir</param>
        /// <param name="targetType">tipo de colección de destino</param>
        /// <param name="parameter">parámetro del tercer convertidor</param>
        /// <param name="culture">cultura</param>
        /// <returns>valor devuelto</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
