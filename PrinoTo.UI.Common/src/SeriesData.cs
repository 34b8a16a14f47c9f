/*
 * Groups a series name and description with its observable items; Items starts null until
 * assigned.
 */
namespace PrinoTo.UI.Common
{
    using System.Collections.ObjectModel;
    public class SeriesData
    {
        public string SeriesDisplayName { get; set; }

        public string SeriesDescription { get; set; }

        public ObservableCollection<EChartItem> Items { get; set; }
    }

}
