/*
 * Lets the user pick a removable drive from a context menu to import or export a backup. A click
 * on either switch element records the direction in _IsImport and checks through
 * SystemStatusManager that a USB drive is online. It then rebuilds the matching menu from the
 * removable drives and opens it beside the element. Choosing an item passes that drive's root path
 * to the view model's Import or Export, chosen by the flag.
 */
using PrinoTo.Framework;
using PrinoTo.Windows.UI;
using ZALVOTRA.Controls;
using ZALVOTRA.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVOTRA.Helper;
using Selbera.Log;
using System.Windows.Input;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Threading;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// BackupRestoreWindow.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(nameof(BackupRestoreWindow))]
    public partial class BackupRestoreWindow : SettingWindow
    {
        /// <summary>
        /// True for the import menu, false for export. Each switch click sets it before the menu
        /// opens, and RefreshUDiskContextMenu and MenuItem_Click read it later.
        /// </summary>
        private bool _IsImport;
        /// <summary>
        /// .ctor
        /// </summary>
        public BackupRestoreWindow()
        {
            InitializeComponent();
            
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF's boundary feedback, which otherwise nudges the
            // window when a touch pan runs past the scroll limit.
            e.Handled = true;
        }

        /// <summary>
        /// 判断是否存在U盘，已经刷新上下文菜单
        /// </summary>
        private void JudgeUDiskExistAndRefreshMenu()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;

            //判断有没有插入U盘
            if (!SystemStatusManager.Instance.UDiskIsOnline) //U盘不在线
            {
                //如果没有插入U盘提示
                var ibd = new InformationDialog(languageResource["Tip"], languageResource["UDiskDoesNotExist"], false);
                ibd.ShowDialog();
            }
            else //如有插入U盘
            {
                RefreshUDiskContextMenu();
            }
        }

        private void egSwitchUDisk_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _IsImport = true;
            JudgeUDiskExistAndRefreshMenu();

            // The menu opens to the left of the clicked element with a horizontal offset of -20.
            // It is opened explicitly because the element's own ContextMenu is cleared on
            // initialization.
            cmSwitchUDisk.PlacementTarget = egSwitchUDisk;
            cmSwitchUDisk.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
            cmSwitchUDisk.HorizontalOffset = -20d;
            cmSwitchUDisk.IsOpen = true;
        }

        private void spSwitchUDisk_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _IsImport = false;
            JudgeUDiskExistAndRefreshMenu();

            cmSwitchExportUDisk.PlacementTarget = spSwitchUDisk;
            cmSwitchExportUDisk.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
            cmSwitchExportUDisk.HorizontalOffset = -20d;
            cmSwitchExportUDisk.IsOpen = true;
        }
        private void egSwitchUDisk_Initialized(object sender, EventArgs e)
        {
            _IsImport = true;
            // Detaching the menu keeps a right-click from opening it. The click handlers overwrite
            // this flag before it is read.
            egSwitchUDisk.ContextMenu = null;
        }
        private void spSwitchUDisk_Initialized(object sender, EventArgs e)
        {
            _IsImport = false;
            spSwitchUDisk.ContextMenu = null;
        }

        /// <summary>
        /// 刷新U盘上下文菜单
        /// </summary>
        private void RefreshUDiskContextMenu()
        {
            if (_IsImport)
                cmSwitchUDisk.Items.Clear();
            else
                cmSwitchExportUDisk.Items.Clear();

            LanguageResource languageResource = LanguageHelper.LanguageResource;

            List<string> uDisks = GetUDisks();
            for (int i = 0; i < uDisks.Count; i++)
            {
                System.Windows.Controls.MenuItem switchMenu = new System.Windows.Controls.MenuItem();
                // For a drive named E:\ the header ends in "E", the first character. Tag keeps the
                // full root E:\ for the click handler.
                switchMenu.Header = languageResource["LAN_MobileUsbStick"] + languageResource["Colon"] + " " + uDisks[i].Substring(0, 1);
                switchMenu.Tag = uDisks[i];
                switchMenu.Style = (Style)FindResource("UDiskMenuItem");
                switchMenu.Click += MenuItem_Click;

                if (_IsImport)
                    cmSwitchUDisk.Items.Add(switchMenu);
                else
                    cmSwitchExportUDisk.Items.Add(switchMenu);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            string selectedUDisk = (sender as System.Windows.Controls.MenuItem).Tag.ToString();

            // The call goes through a thread-pool task that marshals back with Dispatcher.Invoke,
            // so Import or Export runs on the UI thread outside this handler.
            Task.Run(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    if (_IsImport)
                        (DataContext as BackupRestoreViewModel).Import(selectedUDisk);
                    else
                        (DataContext as BackupRestoreViewModel).Export(selectedUDisk);
                });
            });
        }

        /// <summary>
        /// 得到U盘列表
        /// </summary>
        /// <returns>U盘列表</returns>
        private List<string> GetUDisks()
        {
            List<string> uDisks = new List<string>();
            try
            {
                // Only removable drives are kept, sorted by root name, so D:\ is listed before
                // F:\.
                DriveInfo.GetDrives().Where(o => o.DriveType == DriveType.Removable).OrderBy(o => o.Name).ToList().ForEach(o =>
                {
                    uDisks.Add(o.Name);
                });
            }
            catch (Exception ex)
            {
                // If enumeration throws, the error is logged and an empty list is returned,
                // leaving the menu without items.
                LogHelper.Exception(ex);
            }
            return uDisks;
        }
    }
}
