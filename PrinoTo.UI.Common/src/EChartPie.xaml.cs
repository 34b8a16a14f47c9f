/*
 * Renders a pie chart as an HTML page string built around the ECharts script library. Assigning a
 * new non-null list to ItemsSource triggers Draw, which writes the page shell into the shared
 * _StringBuilder and asks DataStructureProcessing for the JavaScript option object that matches
 * ChartType. Every category and series label passes through JsText before it is quoted. The page's
 * click handler sends the clicked slice as JSON to WebNative.ShowMsg, and the Command property is
 * copied onto the JavaScriptEvent instance so that a bound ICommand can receive those clicks. The
 * theme name chosen in the constructor, or later by TextBox_TextChanged, is written into the page
 * each time Draw runs.
 */
using PrinoTo.Configuration;
using PrinoTo.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// 菜单处理程序
    /// </summary>
    public class MenuHandler
    {

    }

    public partial class EChartPie : UserControl
    {

        #region DP usage

        /// <summary>
        /// Bound command for chart clicks; its value is pushed down to JavaScriptEvent rather than
        /// invoked by this control.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EChartPie),
                new PropertyMetadata(CommandPropertyChange));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// Copies the new command onto the control's JavaScriptEvent; a null new value is ignored,
        /// so JavaScriptEvent keeps the command it already holds.
        /// </summary>
        private static void CommandPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                EChartPie pieChart = d as EChartPie;
                pieChart.JavaScriptEvent.Command = pieChart.Command;
            }

        }

        /// <summary>
        /// Selects which option template DataStructureProcessing emits, defaulting to
        /// RefererOfAWebsite; changing it does not redraw by itself, so a new type appears only on
        /// the next Draw.
        /// </summary>
        public static readonly DependencyProperty ChartTypeProperty =
            DependencyProperty.Register("ChartType", typeof(PieType), typeof(EChartPie),
            new PropertyMetadata(PieType.RefererOfAWebsite));

        public PieType ChartType
        {
            get { return (PieType)GetValue(ChartTypeProperty); }
            set { SetValue(ChartTypeProperty, value); }
        }

        /// <summary>
        /// Chart data: most chart types read only the first SeriesData, while NestedPies also reads
        /// the second.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
                    DependencyProperty.Register("ItemsSource",
                    typeof(List<SeriesData>), typeof(EChartPie),
                    new PropertyMetadata(ItemsSourceChange));

        public List<SeriesData> ItemsSource
        {
            get { return (List<SeriesData>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Redraws only when a different, non-null list is assigned; the comparison is by
        /// reference, so adding items to the same List instance does not trigger a redraw.
        /// </summary>
        private static void ItemsSourceChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EChartPie chart = d as EChartPie;
            if (null == e.NewValue)
            {
                return;
            }
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            chart.Draw();
        }

        #endregion

        /// <summary>
        /// Holds the bound Command; its ShowMsg executes that command with the parsed click data.
        /// </summary>
        private JavaScriptEvent JavaScriptEvent = new JavaScriptEvent();
        public EChartPie()
        {
            // Picks the ECharts theme name from the user configuration: Dark maps to 'dark', and
            // any other theme maps to 'light'.
            _Theme = Configuration.UserConfig.Instance.Theme == Configuration.ThemeType.Dark ? "dark" : "light";
        }


        /// <summary>
        /// Holds the last page built by Draw; Draw clears it before writing, and Load reads
        /// whatever it currently contains.
        /// </summary>
        private readonly StringBuilder _StringBuilder = new StringBuilder();
        private string _Theme = string.Empty;
        /// <summary>
        /// Builds the full page for the current ItemsSource, ChartType and theme. The chart is
        /// created with echarts.init before the option script is appended, the click handler is
        /// attached next, and setOption runs last.
        /// </summary>
        private void Draw()
        {
            _StringBuilder.Clear();
            _StringBuilder.Append(@"
<!DOCTYPE HTML PUBLIC '-//W3C//DTD HTML 4.01//EN' 'http://www.w3.org/TR/html4/strict.dtd'>
<html>
<head>
    <meta charset='utf-8' http-equiv='X-UA-Compatible' content='IE=5,6,7,8,9,10,11,chrome=1'>
            <title></title>
            <script src='" + PathConfig.Instance.AppBinPath + @"\EChart\echarts.js'></script>
            <script src='" + PathConfig.Instance.AppBinPath + @"\EChart\json2.js'></script>
            <style>
               html,body{
                   overflow-y:hidden;
                   overflow-x:hidden;
                   height:100%;
                   margin: 0;
                   padding: 0;");
            _StringBuilder.Append("box-sizing: border-box;}");
            _StringBuilder.Append(@"
            </style>
        </head>
        <body>
          <div id='main' style='width:100%;height:100%;'></div>
            <script type = 'text/javascript'>");
            // Because myChart is declared with var on the next line, the declaration is hoisted;
            // on a freshly loaded page it is undefined here, so dispose runs only when the
            // variable already holds a chart.
            _StringBuilder.Append(@"if(myChart!=null&&myChart!=''&&myChart!=undefined){
                   myChart.dispose();}");
            // The theme string is inserted unescaped; this class only ever assigns 'dark' or
            // 'light' to _Theme.
            _StringBuilder.Append("var myChart = echarts.init(document.getElementById('main'),'" + _Theme + "');");
            _StringBuilder.Append(DataStructureProcessing());
            // The click handler packs the slice name as Category and its value as Number, joining
            // array values with commas (a value of [3, 7] becomes "3,7"). It then passes the JSON
            // text to WebNative.ShowMsg, in the shape that JavaScriptEvent.ShowMsg deserializes
            // into an EChartItem.
            _StringBuilder.Append(@" 
             myChart.on('click', function (params) {
                     var result=new Object();
                     result.Category=params.name;
                     //result.seriesId=params.seriesId;
                     //result.seriesIndex=params.seriesIndex;
                     //result.seriesType=params.seriesType;
                     //result.type=params.type;
                     var  value;
                     if(params.value instanceof Array)
                     {
                        value= params.value.join();
                     }
                     else{
                        value=params.value;
                     }
                     result.Number=value;
                     WebNative.ShowMsg(JSON.stringify(result));
                 });
               myChart.setOption(option);
            </script>
          </body>
        </html>");
        }

        private void WebBrowser_IsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        public void Load()
        {
            Task.Run(() =>
            {
                var path = PathConfig.Instance.AppBinPath;
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(_StringBuilder.ToString()));
            });
        }
        /// <summary>
        /// Returns the JavaScript option assignment for the current ChartType. It returns an empty
        /// string when ItemsSource has no series, when NestedPies has fewer than two, or when
        /// ChartType matches no case. Each item becomes an object literal such as { value: 12,
        /// name: 'Mail'}, followed by a trailing comma, which JavaScript array literals accept.
        /// </summary>
        public string DataStructureProcessing()
        {
            string str = string.Empty;
            if (ItemsSource.Count == 0)
            {
                return str;
            }
            var _values = new StringBuilder();
            var _categoryNames = new StringBuilder();
            switch (ChartType)
            {
                case PieType.CustomizedPie:
                    // Customized pie: only the first series is used, and the page sorts the data
                    // array ascending by value before rendering.
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }
                    // The hidden visualMap maps values from 80 to 600 onto lightness 0 to 1, so
                    // slices shade by value. roseType 'radius' sizes each slice's radius by its
                    // value, and each slice starts its scale animation after a random delay of up
                    // to 200 ms.
                    str = @"option = {
    title: {
        text: '" + JsText(ItemsSource[0].SeriesDisplayName) + @"',
        left: 'center',
        top: 20,
 
    },
    tooltip : {
        trigger: 'item',
        formatter: '{a} <br/>{b} : {c} ({d}%)'
    },
    visualMap:
            {
            show: false,
        min: 80,
        max: 600,
        inRange:
                {
                colorLightness: [0, 1]
        }
            },
    series: [
        {
            name: '" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type: 'pie',
            radius: '55%',
            center: ['50%', '50%'],
            data:[
                
              " + _values + @"
            ].sort(function(a, b) { return a.value - b.value; }),
            roseType: 'radius',
            animationType: 'scale',
            animationEasing: 'elasticOut',
            animationDelay: function(idx) {
                    return Math.random() * 200;
                }
            }
    ]
};";
                    break;
                // Doughnut: category names feed the legend and the same items feed a ring drawn
                // between 50% and 70% of the radius; labels stay hidden until a slice is
                // emphasized, then show in bold at the centre.
                case PieType.DoughnutChart:
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _categoryNames.Append("'" + JsText(item.Category) + "',");
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }
                    str = @"option = {
    tooltip: {
        trigger: 'item',
        formatter: '{a}<br/>{b}: {c} ({d}%)'
    },
    legend:
            {
            orient: 'vertical',
        x: 'left',
        data:[" + _categoryNames + @"]
    },
    series: [
        {
            name: '" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type: 'pie',
            radius: ['50%', '70%'],
            avoidLabelOverlap: false,
            label:
                {
                normal:
                    {
                    show: false,
                    position: 'center'
                },
                emphasis:
                    {
                    show: true,
                    textStyle:
                        {
                        fontSize: '30',
                        fontWeight: 'bold'
                    }
                    }
                },
            labelLine:
                {
                normal:
                    {
                    show: false
                }
                },
            data:[
                " + _values + @"
            ]
        }
    ]
};
";
                    break;
                // Scrollable legend: the legend's data list receives the same { value, name }
                // objects as the series rather than bare names, and the pie sits at 40% from the
                // left to leave room for the vertical legend on the right.
                case PieType.PieWithScrollableLegend:
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }
                    str = @"option = {
    title : {
        text: '" + JsText(ItemsSource[0].SeriesDisplayName) + @"',
       
        x:'center'
    },
    tooltip : {
        trigger: 'item',
        formatter: '{a} <br/>{b} : {c} ({d}%)'
    },
    legend: {
        type: 'scroll',
        orient: 'vertical',
        right: 10,
        top: 20,
        bottom: 20,
        data:[
               " + _values + @"
            ]

    },
    series : [
        {
            name: '" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type: 'pie',
            radius : '55%',
            center: ['40%', '50%'],
            data: [
                " + _values + @"
            ],
            itemStyle: {
                emphasis: {
                    shadowBlur: 10,
                    shadowOffsetX: 0,
                    shadowColor: 'rgba(0, 0, 0, 0.5)'
                }
            }
        }
    ]
};";
                    break;
                // Nested pies need two series: the first becomes the inner pie (radius 0 to 30%)
                // and the second the outer ring (40% to 55%); with fewer than two, the break
                // leaves the result empty.
                case PieType.NestedPies:
                    if (ItemsSource.Count < 2)
                    {
                        break;
                    }
                    var _values1 = new StringBuilder();
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _categoryNames.Append("'" + JsText(item.Category) + "',");
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }
                    // Categories from both series go into the same legend list, inner series
                    // first, then outer.
                    foreach (EChartItem item in ItemsSource[1].Items)
                    {
                        _categoryNames.Append("'" + JsText(item.Category) + "',");
                        _values1.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }

                    // The outer ring's label uses ECharts rich text: {a|...}, {b|...} and
                    // {per|...} apply the matching styles in rich, and {hr|} draws the divider
                    // line.
                    str = @"option = {
    tooltip: {
        trigger: 'item',
        formatter: '{a} <br/>{b}: {c} ({d}%)'
    },
    legend: {
        orient: 'vertical',
        x: 'left',
        data:[" + _categoryNames + @"]
    },
    series: [
        {
            name:'" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type:'pie',
            selectedMode: 'single',
            radius: [0, '30%'],

            label: {
                normal: {
                    position: 'inner'
                }
            },
            labelLine: {
                normal: {
                    show: false
                }
            },
            data:[
               " + _values + @"
            ]
        },
        {
            name:'" + JsText(ItemsSource[1].SeriesDescription) + @"',
            type:'pie',
            radius: ['40%', '55%'],
            label: {
                normal: {
                    formatter: '{a|{a}}{abg|}\n{hr|}\n  {b|{b}：}{c}  {per|{d}%}  ',
                    backgroundColor: '#eee',
                    borderColor: '#aaa',
                    borderWidth: 1,
                    borderRadius: 4,
                    rich: {
                        a: {
                            color: '#999',
                            lineHeight: 22,
                            align: 'center'
                        },
                     
                        hr: {
                            borderColor: '#aaa',
                            width: '100%',
                            borderWidth: 0.5,
                            height: 0
                        },
                        b: {
                            fontSize: 16,
                            lineHeight: 33
                        },
                        per: {
                            color: '#eee',
                            backgroundColor: '#334455',
                            padding: [2, 4],
                            borderRadius: 2
                        }
                    }
                }
            },
            data:[
                " + _values1 + @"
            ]
        }
    ]
};";
                    break;
                // Nightingale rose: the first series is drawn twice, on the left at 25% with
                // roseType 'radius' and on the right at 75% with roseType 'area', and both pies
                // carry the first series' description. The toolbox switches between pie and
                // funnel, opens an editable data view and saves an image.
                case PieType.NightingalesRoseDiagram:
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _categoryNames.Append("'" + JsText(item.Category) + "',");
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }

                    str = @"option = {
    title : {
        text: '" + JsText(ItemsSource[0].SeriesDisplayName) + @"',
        x:'center'
    },
    tooltip : {
        trigger: 'item',
        formatter: '{a} <br/>{b} : {c} ({d}%)'
    },
    legend: {
        x : 'center',
        y : 'bottom',
        data:[" + _categoryNames + @"]
    },
    toolbox: {
        show : true,
        feature : {
            mark : {show: true},
            dataView : {show: true, readOnly: false},
            magicType : {
                show: true,
                type: ['pie', 'funnel']
            },
            restore : {show: true},
            saveAsImage : {show: true}
        }
    },
    calculable : true,
    series : [
        {
            name:'" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type:'pie',
            radius : [20, 110],
            center : ['25%', '50%'],
            roseType : 'radius',
            label: {
                normal: {
                    show: false
                },
                emphasis: {
                    show: true
                }
            },
            lableLine: {
                normal: {
                    show: false
                },
                emphasis: {
                    show: true
                }
            },
            data:[
                " + _values + @"
            ]
        },
        {
            name:'" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type:'pie',
            radius : [30, 110],
            center : ['75%', '50%'],
            roseType : 'area',
            data:[
                 " + _values + @"
            ]
        }
    ]
};";
                    break;
                // Default chart type: a single plain pie centred in the control, with a vertical
                // legend on the left.
                case PieType.RefererOfAWebsite:
                    foreach (EChartItem item in ItemsSource[0].Items)
                    {
                        _categoryNames.Append("'" + JsText(item.Category) + "',");
                        _values.Append("{ value: " + item.Number.ToString() + ", name: '" + JsText(item.Category) + "'},");
                    }
                    str = @"option = {
    title : {
        text: '" + JsText(ItemsSource[0].SeriesDisplayName) + @"',
        x:'center'
    },
    tooltip : {
        trigger: 'item',
        formatter:'{a} <br/>{b} : {c} ({d}%)'
    },
    legend: {
        orient: 'vertical',
        left: 'left',
        data: [" + _categoryNames + @"]
    },
    series : [
        {
            name: '" + JsText(ItemsSource[0].SeriesDescription) + @"',
            type: 'pie',
            radius : '55%',
            center: ['50%', '50%'],
            data:[
               " + _values + @"
            ],
            itemStyle: {
                emphasis: {
                    shadowBlur: 10,
                    shadowOffsetX: 0,
                    shadowColor: 'rgba(0, 0, 0, 0.5)'
                }
            }
        }
    ]
};";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Turns any value into text that can sit inside the single-quoted JavaScript literals of
        /// the generated script; null or empty input yields an empty string.
        /// </summary>
        private static string JsText(object value)
        {
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Control characters, both quote kinds and the backslash would end or corrupt the
                // literal. <, > and & are escaped so text such as </script> cannot close the
                // script block. U+2028 and U+2029 are line terminators that older JavaScript does
                // not allow inside string literals.
                if (c < 0x20 || c == '\'' || c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Switches the chart theme from a text box holding a colour string: #DD000000 selects
        /// 'light', #DDFFFFFF selects 'dark', and any other text is ignored.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as TextBox;
            if (box.Text == "#DD000000")
            {
                // Redraws only on an actual theme change and only when data exists, because
                // DataStructureProcessing reads ItemsSource.Count.
                if (_Theme != "light")
                {
                    _Theme = "light";
                    if (ItemsSource != null)
                    {
                        Draw();
                    }
                }
            }
            if (box.Text == "#DDFFFFFF")
            {
                if (_Theme != "dark")
                {
                    _Theme = "dark";
                    if (ItemsSource != null)
                    {
                        Draw();
                    }
                }
            }
        }
    }
}
