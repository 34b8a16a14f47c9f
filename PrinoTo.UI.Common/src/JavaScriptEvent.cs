/*
 * Bridges chart clicks back to .NET: ShowMsg parses the page's JSON into an EChartItem and runs
 * the bound command, if any.
 */
using PrinoTo.Utils;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// 表单事件响应类
    /// </summary>
     [ComVisible(true)]
    public class JavaScriptEvent
    {
        public ICommand Command { get; set; }

        public void ShowMsg(string msg)
        {
            EChartItem result = JsonSerializerHelper.Deserialize<EChartItem>(msg);
            Command?.Execute(result);
        }

    }
}
