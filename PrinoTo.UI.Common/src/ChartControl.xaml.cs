/*
 * Pie chart variants, valued zero through five in declaration order.
 */
namespace PrinoTo.UI.Common
{
    public enum PieType
    {
        CustomizedPie,
        DoughnutChart,
        PieWithScrollableLegend,
        NestedPies,
        NightingalesRoseDiagram,
        RefererOfAWebsite
    }
}
