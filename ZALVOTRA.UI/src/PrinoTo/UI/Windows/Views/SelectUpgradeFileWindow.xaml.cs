/*
 * Registers the upgrade file selection window under the name "SelectUpgradeFileWindow" through
 * ExportUIVisualizer; this part adds no behaviour of its own.
 */
using PrinoTo.Windows.UI;
using Newtonsoft.Json;
using ZALVOTRA.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;

namespace PrinoTo.UI.Windows.Views
{
    /// <summary>
    /// SelectUpgradeFileWindow.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("SelectUpgradeFileWindow")]
    public partial class SelectUpgradeFileWindow
    {
        /// <summary>
        /// 構造函數
        /// </summary>
        public SelectUpgradeFileWindow()
        {
            // InitializeComponent builds the elements declared in the XAML, so it must run before
            // any of them are used.
            this.InitializeComponent();
        }
    }
}
