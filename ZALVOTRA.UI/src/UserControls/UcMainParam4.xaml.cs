/*
 * Hosts one module's parameter panel and forwards clicks to bound ICommand properties, each called
 * with ModuleInfo.ModuleId after a null check and CanExecute. Compared with UcMainParam3, it has
 * no extended-info command or handler. The range button rebuilds a context menu from
 * ModuleInfo.ChannelInfo on each press, and a chosen entry is sent to SwitchRangeCommand as a
 * ModuleRangeInfo.
 */
using PrinoTo.Configuration;
using PrinoTo.MaterialDesignThemesBase;
using ZALVOTRA.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZALVOTRA.UserControls
{
    /// <summary>
    /// UcMainParam4.xaml 的互動邏輯
    /// </summary>
    public partial class UcMainParam4: UserControl
    {
        /// <summary>
        /// Holds the ModuleId that the commands receive and the ChannelInfo for the range menu.
        /// Handlers dereference it directly, so it must be set before the user can interact.
        /// </summary>
        public ModuleInfo ModuleInfo
        {
            get { return (ModuleInfo)GetValue(ModuleInfoProperty); }
            set { SetValue(ModuleInfoProperty, value); }
        }

        public static readonly DependencyProperty ModuleInfoProperty = DependencyProperty.Register
            ("ModuleInfo", typeof(ModuleInfo), typeof(UcMainParam4));

        /// <summary>
        /// Defaults to false and is not read by any handler in this class.
        /// </summary>
        public bool IsLockScreen
        {
            get { return (bool)GetValue(IsLockScreenProperty); }
            set { SetValue(IsLockScreenProperty, value); }
        }

        public static readonly DependencyProperty IsLockScreenProperty = DependencyProperty.Register
            ("IsLockScreen", typeof(bool), typeof(UcMainParam4), new PropertyMetadata(false));

        /// <summary>
        /// A null command makes its handler return without any effect.
        /// </summary>
        public ICommand ControlModelCommand
        {
            get { return (ICommand)GetValue(ControlModelCommandProperty); }
            set { SetValue(ControlModelCommandProperty, value); }
        }

        public static readonly DependencyProperty ControlModelCommandProperty = DependencyProperty.Register
            ("ControlModelCommand", typeof(ICommand), typeof(UcMainParam4));

        public ICommand ModuleSettingCommand
        {
            get { return (ICommand)GetValue(ModuleSettingCommandProperty); }
            set { SetValue(ModuleSettingCommandProperty, value); }
        }

        public static readonly DependencyProperty ModuleSettingCommandProperty = DependencyProperty.Register
            ("ModuleSettingCommand", typeof(ICommand), typeof(UcMainParam4));

        public ICommand ZeroClearingCommand
        {
            get { return (ICommand)GetValue(ZeroClearingCommandProperty); }
            set { SetValue(ZeroClearingCommandProperty, value); }
        }

        public static readonly DependencyProperty ZeroClearingCommandProperty = DependencyProperty.Register
            ("ZeroClearingCommand", typeof(ICommand), typeof(UcMainParam4));

        public ICommand SelectUnitCommand
        {
            get { return (ICommand)GetValue(SelectUnitCommandProperty); }
            set { SetValue(SelectUnitCommandProperty, value); }
        }

        public static readonly DependencyProperty SelectUnitCommandProperty = DependencyProperty.Register
            ("SelectUnitCommand", typeof(ICommand), typeof(UcMainParam4));

        public ICommand SwitchRangeCommand
        {
            get { return (ICommand)GetValue(SwitchRangeCommandProperty); }
            set { SetValue(SwitchRangeCommandProperty, value); }
        }

        public static readonly DependencyProperty SwitchRangeCommandProperty = DependencyProperty.Register
            ("SwitchRangeCommand", typeof(ICommand), typeof(UcMainParam4));


        public UcMainParam4()
        {
            // Handlers are attached after InitializeComponent, which creates the named elements
            // they are attached to.
            InitializeComponent();

            imgControlModel.PreviewMouseLeftButtonDown += ImgControlModel_PreviewMouseLeftButtonDown;
            btnModuleSetting.Click += BtnModuleSetting_Click;
            btnZeroClearing.Click += BtnZeroClearing_Click;
            txbMeasureUnit.PreviewMouseLeftButtonUp += TxbMeasureUnit_PreviewMouseLeftButtonUp;
        }

        private void ImgControlModel_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (ControlModelCommand == null)
            {
                return;
            }

            // The same ModuleId goes to both CanExecute and Execute.
            if (ControlModelCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ControlModelCommand.Execute(ModuleInfo.ModuleId);
            }

        }

        private void BtnModuleSetting_Click(object sender, RoutedEventArgs e)
        {
            if (ModuleSettingCommand == null)
            {
                return;
            }

            if (ModuleSettingCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ModuleSettingCommand.Execute(ModuleInfo.ModuleId);
            }

        }

        private void BtnZeroClearing_Click(object sender, RoutedEventArgs e)
        {
            if (ZeroClearingCommand == null)
            {
                return;
            }

            if (ZeroClearingCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ZeroClearingCommand.Execute(ModuleInfo.ModuleId);
            }

        }

        private void TxbMeasureUnit_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectUnitCommand == null)
            {
                return;
            }

            // The key tone plays only when the command accepts the ModuleId and UserConfig enables
            // tones, and it plays before Execute runs.
            if (SelectUnitCommand.CanExecute(ModuleInfo.ModuleId))
            {
                if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();

                SelectUnitCommand.Execute(ModuleInfo.ModuleId);
            }
        }

        /// <summary>
        /// Repopulates the menu on every press so the checked entry reflects the current
        /// ModuleInfo, then opens it to the right of btnSwitchRange with a 15-unit horizontal
        /// offset.
        /// </summary>
        private void btnSwitchRange_Click(object sender, RoutedEventArgs e)
        {
            RefreshRangeContextMenu(ModuleInfo);
            cmSwitchRange.PlacementTarget = btnSwitchRange;
            cmSwitchRange.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            cmSwitchRange.HorizontalOffset = 15;
            cmSwitchRange.IsOpen = true;
        }
        private void btnSwitchRange_Initialized(object sender, EventArgs e)
        {
            // Removing the ContextMenu means a right-click on the button opens nothing. The range
            // menu appears only through btnSwitchRange_Click.
            btnSwitchRange.ContextMenu = null;
        }
        /// <summary>
        /// Example: two FunctionItems with selectIndex 0 and IsAutoRange false produce entries 0, 1
        /// and Auto, with entry 0 checked. When IsAutoRange is true, only Auto is checked. A null
        /// ChannelInfo leaves the menu empty.
        /// </summary>
        private void RefreshRangeContextMenu(ModuleInfo moduleInfo)
        {
            cmSwitchRange.Items.Clear();

            if (moduleInfo.ChannelInfo != null)
            {
                for (int i = 0; i < moduleInfo.ChannelInfo.FunctionItems.Count; i++)
                {
                    MenuItem item = new MenuItem();
                    item.Header = moduleInfo.ChannelInfo.FunctionItems[i].RangeText;
                    // The string index is parsed back to an int in MenuItem_Click.
                    item.Tag = i.ToString();
                    // FindResource throws when the CustomMenuItem style cannot be located.
                    item.Style = (Style)FindResource("CustomMenuItem");
                    item.Click += new RoutedEventHandler(MenuItem_Click);
                    if (i == moduleInfo.ChannelInfo.selectIndex && !moduleInfo.IsAutoRange)
                        item.IsChecked = true;
                    cmSwitchRange.Items.Add(item);
                }
                // With only one range there is nothing to switch automatically, so Auto appears
                // only for more than one FunctionItem.
                if (moduleInfo.ChannelInfo.FunctionItems.Count > 1)
                {
                    MenuItem item = new MenuItem();
                    item.Header = "Auto";
                    item.Tag = "-1";
                    item.Style = (Style)FindResource("CustomMenuItem");
                    item.Click += new RoutedEventHandler(MenuItem_Click);
                    if (moduleInfo.IsAutoRange)
                        item.IsChecked = true;
                    cmSwitchRange.Items.Add(item);

                }
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ModuleRangeInfo moduleRangeInfo = new ModuleRangeInfo();
            moduleRangeInfo.ModuleId = ModuleInfo.ModuleId;
            // Tag holds the FunctionItems position, or -1 for the Auto entry.
            moduleRangeInfo.SelectIndex = int.Parse((sender as MenuItem).Tag.ToString());

            if (SwitchRangeCommand == null)
            {
                return;
            }

            if (SwitchRangeCommand.CanExecute(moduleRangeInfo))
            {
                SwitchRangeCommand.Execute(moduleRangeInfo);
            }
        }

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both arguments can be null because btnSwitchRange_Click uses neither of them.
            btnSwitchRange_Click(null, null);
        }
    }
}
