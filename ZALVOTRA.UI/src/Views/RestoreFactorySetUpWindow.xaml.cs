/*
 * Dialog-host window exported under the string key "RestoreFactorySetUpWindow" as a UI visualizer;
 * its constructor only loads the layout.
 */
using PrinoTo.Framework;
using PrinoTo.Windows;
using PrinoTo.Windows.UI;
using Helper;
using ZALVOTRA.Controls;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// 恢复出厂设置界面
    /// </summary>
    [ExportUIVisualizer("RestoreFactorySetUpWindow")]
    public partial class RestoreFactorySetUpWindow : MaterialDesignDialogHostWindow
    {
        /// <summary>
        /// .ctor()
        /// </summary>
        public RestoreFactorySetUpWindow()
        {
            InitializeComponent();
        }
    }
}
