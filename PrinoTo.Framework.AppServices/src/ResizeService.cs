using System.Windows;

namespace PrinoTo.Framework.AppServices
{
    /// <summary>
    /// Chooses the page grid of the tile pages from the screen width: 4 x 4 tiles on screens 1280
    /// pixels wide or more, otherwise 3 columns by 4 rows. The converters and ResizeWrapPanel read
    /// the counts.
    /// </summary>
    public class ResizeService
    {
        public static int _pageItemCount = 12;
        public static int _ColumnCount = 3;

        private static ResizeService _instance;

        public static ResizeService Instance(Application app)
        {
            if (_instance == null)
                _instance = new ResizeService(app);
            return _instance;
        }

        private ResizeService(Application app)
        {
            if (SystemParameters.PrimaryScreenWidth >= 1280)
            {
                _pageItemCount = 16;
                _ColumnCount = 4;
            }
            else
            {
                _pageItemCount = 12;
                _ColumnCount = 3;
            }
        }
    }
}
