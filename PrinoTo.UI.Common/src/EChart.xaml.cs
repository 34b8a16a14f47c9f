/*
 * Builds a complete HTML page for an ECharts chart as text. Draw fills the builder with script
 * tags for echarts.js and json2.js under the application bin path, creates the chart with the
 * current theme, inserts ScriptContent, and adds a click handler that sends click details to
 * WebNative.ShowMsg. Draw runs whenever a new non-null ScriptContent is set, and again when the
 * theme text box switches theme. The Command property is copied onto _JavaScriptEvent, whose
 * ShowMsg executes it. The starting theme comes from UserConfig.
 */
namespace PrinoTo.UI.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text;
    using System.Windows.Input;
    using System.Threading.Tasks;
    using PrinoTo.Configuration;
    public partial class EChart : UserControl
    {
        public string ScriptContent
        {
            get { return (string)GetValue(ScriptContentProperty); }
            set { SetValue(ScriptContentProperty, value); }
        }

        public static readonly DependencyProperty ScriptContentProperty =
            DependencyProperty.Register("ScriptContent", typeof(string), typeof(EChart), new PropertyMetadata(ScriptContentPropertyChange));

        private static void ScriptContentPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null script skips the rebuild, so the builder keeps the previously built page.
            if (e.NewValue != null && e.OldValue != e.NewValue)
            {
                var currentE = d as EChart;
                currentE.Draw();
            }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EChart), new PropertyMetadata(CommandPropertyChange));
        private static void CommandPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                var currentE = d as EChart;
                // Only a non-null command is copied, so clearing Command leaves the previous one
                // on _JavaScriptEvent.
                currentE._JavaScriptEvent.Command = currentE.Command;
            }
        }

        /// <summary>
        /// Holds the page text from the most recent Draw; it is shared by Draw and Load.
        /// </summary>
        private StringBuilder _StringBuilder = new StringBuilder();
        private JavaScriptEvent _JavaScriptEvent = new JavaScriptEvent();
        /// <summary>
        /// Theme name passed to echarts.init; after construction it is "dark" or "light".
        /// </summary>
        private string _Theme = string.Empty;

        public EChart()
        {
            _Theme = "Dark";
            // A dark user theme gives "dark"; any other setting gives "light".
            if (UserConfig.Instance.Theme == PrinoTo.Configuration.ThemeType.Dark)
            {
                _Theme = "dark";
            }
            else
            {
                _Theme = "light";
            }
        }

        private void Draw()
        {
            // Clearing first makes each Draw hold exactly one page instead of appending to the
            // last.
            _StringBuilder.Clear();
            _StringBuilder.Append(
                @"
<!DOCTYPE HTML PUBLIC '-//W3C//DTD HTML 4.01//EN' 'http://www.w3.org/TR/html4/strict.dtd'>
<html>
<head>
    <meta charset='utf-8' http-equiv='X-UA-Compatible' content='IE=5,6,7,8,9,10,11,chrome=1'>
            <title></title>
            <script src='" + PrinoTo.Configuration.PathConfig.Instance.AppBinPath + @"\EChart\echarts.js'></script>
            <script src='" + PrinoTo.Configuration.PathConfig.Instance.AppBinPath + @"\EChart\json2.js'></script>
            <style>
               html,body{
                   overflow-y:hidden;
                   height:100%;
                   margin: 0;
                   padding: 0;");

            _StringBuilder.Append(
                @"box-sizing: border-box;}
            </style>
        </head>
        <body>
          <div id='main' style='width:100%;height:100%;'></div>
            <script type = 'text/javascript'>");

            // Disposes any chart already bound to myChart before a new one is created on the same
            // element.
            _StringBuilder.Append(
@"if(myChart!=null&&myChart!=''&&myChart!=undefined){
                   myChart.dispose();}");
            _StringBuilder.Append("var myChart = echarts.init(document.getElementById('main'),'" + _Theme + "');");
            // The script is inserted unchanged and must define a variable named option, because
            // the closing code calls myChart.setOption(option).
            _StringBuilder.Append(ScriptContent);
            // Array values are joined with commas, so a clicked value [3, 5] is sent as "3,5"; the
            // name, series fields, type and value are then passed as one JSON string.
            _StringBuilder.Append(
@" 
             myChart.on('click', function (params) {
                     var result=new Object();
                     result.name=params.name;
                     result.seriesId=params.seriesId;
                     result.seriesIndex=params.seriesIndex;
                     result.seriesType=params.seriesType;
                     result.type=params.type;
                     var  value;
                     if(params.value instanceof Array)
                     {
                        value= params.value.join();
                     }
                     else{
                        value=params.value;
                     }
                     result.value=value;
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
                string currentPath = PathConfig.Instance.AppBinPath;
                var byteArray = System.Text.Encoding.UTF8.GetBytes(_StringBuilder.ToString());
                var memoryStream = new System.IO.MemoryStream(byteArray);
            });
        }

        /// <summary>
        /// Only an exact match of the text changes the theme, and Draw runs only when the theme
        /// actually changes, so repeated equal text causes no redraw.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var PropertyChangedTextBox = sender as TextBox;
            if (PropertyChangedTextBox.Text == "#DD000000")
            {
                if (_Theme != "light")
                {
                    _Theme = "light";
                    Draw();
                }
            }
            if (PropertyChangedTextBox.Text == "#DDFFFFFF")
            {
                if (_Theme != "dark")
                {
                    _Theme = "dark";
                    Draw();
                }
            }
        }
    }


}
