/*
 * Code-behind for a WPF module-parameter control whose members and behaviour match UcMainParam,
 * registered under its own owner type. Clicks on the model image, on the settings, zero-clearing
 * and extend-info buttons, on the extend-info grid and on the unit text block become calls to
 * ICommands bound through dependency properties. Each call first checks CanExecute with
 * ModuleInfo.ModuleId. The range switcher fills cmSwitchRange from ModuleInfo.ChannelInfo each
 * time it opens and reports the picked index to SwitchRangeCommand inside a ModuleRangeInfo.
 */
using PrinoTo.Configuration;
using PrinoTo.MaterialDesignThemesBase;
using ZALVOTRA.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace ZALVOTRA.UserControls
{

    public partial class UcMainParam2 : UserControl
    {
        /// <summary>
        /// No default metadata, so ModuleInfo stays null until it is bound or set; every click
        /// handler reads its ModuleId at the moment of the click.
        /// </summary>
        public static readonly DependencyProperty ModuleInfoProperty =
                    DependencyProperty.Register("ModuleInfo", typeof(ModuleInfo), typeof(UcMainParam2));

        /// <summary>
        /// Lock flag that defaults to false until it is bound or set.
        /// </summary>
        public static readonly DependencyProperty IsLockScreenProperty =
            DependencyProperty.Register("IsLockScreen", typeof(bool), typeof(UcMainParam2), new PropertyMetadata(false));

        /// <summary>
        /// Each command property is optional: a null value makes its handler do nothing.
        /// </summary>
        public static readonly DependencyProperty ControlModelCommandProperty =
                            DependencyProperty.Register("ControlModelCommand", typeof(ICommand), typeof(UcMainParam2));

        public static readonly DependencyProperty ModuleSettingCommandProperty =
                            DependencyProperty.Register("ModuleSettingCommand", typeof(ICommand), typeof(UcMainParam2));

        public static readonly DependencyProperty ZeroClearingCommandProperty =
                    DependencyProperty.Register("ZeroClearingCommand", typeof(ICommand), typeof(UcMainParam2));

        public static readonly DependencyProperty AddExtendInfoCommandProperty =
                   DependencyProperty.Register("AddExtendInfoCommand", typeof(ICommand), typeof(UcMainParam2));


        /// <summary>
        /// Receives the module id when the measure-unit text block is clicked.
        /// </summary>
        public static readonly DependencyProperty SelectUnitCommandProperty =
                    DependencyProperty.Register("SelectUnitCommand", typeof(ICommand), typeof(UcMainParam2));

        /// <summary>
        /// Gets a ModuleRangeInfo, not the plain module id that the other commands use.
        /// </summary>
        public static readonly DependencyProperty SwitchRangeCommandProperty =
                    DependencyProperty.Register("SwitchRangeCommand", typeof(ICommand), typeof(UcMainParam2));

        /// <summary>
        /// Bindings write ModuleInfoProperty directly, so these accessors are bypassed for bound
        /// values and must stay plain.
        /// </summary>
        public ModuleInfo ModuleInfo
        {
            get
            {
                return (ModuleInfo)GetValue(ModuleInfoProperty);
            }
            set
            {
                SetValue(ModuleInfoProperty, value);
            }
        }

        public bool IsLockScreen
        {
            get { return (bool)GetValue(IsLockScreenProperty); }
            set { SetValue(IsLockScreenProperty, value); }
        }

        public ICommand ControlModelCommand
        {
            get
            {
                return (ICommand)GetValue(ControlModelCommandProperty);
            }
            set
            {
                SetValue(ControlModelCommandProperty, value);
            }
        }

        public ICommand ModuleSettingCommand
        {
            get
            {
                return (ICommand)GetValue(ModuleSettingCommandProperty);
            }
            set
            {
                SetValue(ModuleSettingCommandProperty, value);
            }
        }

        public ICommand ZeroClearingCommand
        {
            get
            {
                return (ICommand)GetValue(ZeroClearingCommandProperty);
            }
            set
            {
                SetValue(ZeroClearingCommandProperty, value);
            }
        }

        public ICommand AddExtendInfoCommand
        {
            get
            {
                return (ICommand)GetValue(AddExtendInfoCommandProperty);
            }
            set
            {
                SetValue(AddExtendInfoCommandProperty, value);
            }
        }
        public ICommand SelectUnitCommand
        {
            get
            {
                return (ICommand)GetValue(SelectUnitCommandProperty);
            }
            set
            {
                SetValue(SelectUnitCommandProperty, value);
            }
        }

        public ICommand SwitchRangeCommand
        {
            get
            {
                return (ICommand)GetValue(SwitchRangeCommandProperty);
            }
            set
            {
                SetValue(SwitchRangeCommandProperty, value);
            }
        }

        public UcMainParam2()
        {
            // The named elements used below only exist after InitializeComponent, so the handlers
            // are attached after it.
            InitializeComponent();

            // Reacts on button press, unlike the grid and the unit text block, which react on
            // release.
            imgControlModel.PreviewMouseLeftButtonDown += ImgControlModel_PreviewMouseLeftButtonDown;
            btnModuleSetting.Click += BtnModuleSetting_Click;
            btnZeroClearing.Click += BtnZeroClearing_Click;
            btnAddExtendInfo.Click += BtnAddExtendInfo_Click;
            // The grid and the button share one handler, which uses the sender's type to decide
            // whether to play a tone.
            gdEditExtendInfo.PreviewMouseLeftButtonUp += BtnAddExtendInfo_Click;
            txbMeasureUnit.PreviewMouseLeftButtonUp += TxbMeasureUnit_PreviewMouseLeftButtonUp;

        }

        /// <summary>
        /// Pressing the model image passes the module id to CanExecute, then to Execute when it is
        /// allowed.
        /// </summary>
        private void ImgControlModel_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (ControlModelCommand == null)
                return;

            if (ControlModelCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ControlModelCommand.Execute(ModuleInfo.ModuleId);
            }
        }

        private void BtnModuleSetting_Click(object sender, RoutedEventArgs e)
        {
            if (ModuleSettingCommand == null)
                return;

            if (ModuleSettingCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ModuleSettingCommand.Execute(ModuleInfo.ModuleId);
            }
        }

        private void BtnZeroClearing_Click(object sender, RoutedEventArgs e)
        {
            if (ZeroClearingCommand == null)
                return;

            if (ZeroClearingCommand.CanExecute(ModuleInfo.ModuleId))
            {
                ZeroClearingCommand.Execute(ModuleInfo.ModuleId);
            }
        }

        private void BtnAddExtendInfo_Click(object sender, RoutedEventArgs e)
        {
            if (AddExtendInfoCommand == null)
                return;

            if (AddExtendInfoCommand.CanExecute(ModuleInfo.ModuleId))
            {
                // Only an exact Button sender skips the tone; the grid route plays the key tone if
                // UserConfig enables it.
                if (sender.GetType() != typeof(Button))
                {
                    if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
                }

                AddExtendInfoCommand.Execute(ModuleInfo.ModuleId);
            }
        }

        private void TxbMeasureUnit_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectUnitCommand == null)
                return;

            if (SelectUnitCommand.CanExecute(ModuleInfo.ModuleId))
            {
                // The tone follows a successful CanExecute, so a refused selection makes no sound.
                if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
                SelectUnitCommand.Execute(ModuleInfo.ModuleId);
            }
        }
        //切換量測範圍相關
        private void btnSwitchRange_Click(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt before each open so its checks reflect the latest ModuleInfo;
            // the popup appears to the right of the button, offset by 15 units.
            RefreshRangeContextMenu(ModuleInfo);
            cmSwitchRange.PlacementTarget = btnSwitchRange;
            cmSwitchRange.Placement = PlacementMode.Right;
            cmSwitchRange.HorizontalOffset = 15;
            cmSwitchRange.IsOpen = true;
        }

        private void btnSwitchRange_Initialized(object sender, System.EventArgs e)
        {
            // The button keeps no ContextMenu of its own, so cmSwitchRange appears through the
            // explicit IsOpen call in btnSwitchRange_Click.
            btnSwitchRange.ContextMenu = null;
        }

        private void RefreshRangeContextMenu(ModuleInfo moduleInfo)
        {
            // Old items are removed before rebuilding; with ChannelInfo null nothing is added and
            // the menu is empty.
            cmSwitchRange.Items.Clear();

            if (moduleInfo.ChannelInfo != null)
            {
                //已選擇後auto 亦是選擇index 前 會沒有註解AUTO
                for (int i = 0; i < moduleInfo.ChannelInfo.FunctionItems.Count; i++)
                {
                    var item = new MenuItem();
                    item.Header = moduleInfo.ChannelInfo.FunctionItems[i].RangeText;
                    // The string index is read back by int.Parse in MenuItem_Click, so it must
                    // remain a valid integer.
                    item.Tag = i.ToString();
                    item.Style = this.FindResource("CustomMenuItem") as System.Windows.Style;
                    item.Click += MenuItem_Click;

                    //IsChecked受Click影響
                    if (i == moduleInfo.ChannelInfo.selectIndex)
                    {
                        // Example: with two ranges, selectIndex 0 and IsAutoRange true, neither
                        // range item is checked and the added Auto item is; with IsAutoRange
                        // false, item 0 is checked instead.
                        if (moduleInfo.IsAutoRange)
                            item.IsChecked = false;
                        else
                            item.IsChecked = true;
                    }

                    cmSwitchRange.Items.Add(item);
                }

                // With a single range there is nothing to choose between automatically, so Auto is
                // added only when the count exceeds one.
                if (moduleInfo.ChannelInfo.FunctionItems.Count > 1)
                {
                    var item = new MenuItem();
                    item.Header = "Auto";
                    // -1 is the Auto marker, separate from the range indexes 0 to Count-1.
                    item.Tag = "-1";
                    item.Style = this.FindResource("CustomMenuItem") as System.Windows.Style;
                    item.Click += MenuItem_Click;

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
            // For example, Tag "1" becomes SelectIndex 1, and the Auto item's "-1" becomes -1.
            moduleRangeInfo.SelectIndex = int.Parse((sender as MenuItem).Tag.ToString());

            if (SwitchRangeCommand == null)
                return;

            // The receiver gets both the module id and the index in one ModuleRangeInfo.
            if (SwitchRangeCommand.CanExecute(moduleRangeInfo))
            {
                SwitchRangeCommand.Execute(moduleRangeInfo);
            }

        } 

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the text block opens the range menu as the button does; the null arguments
            // are harmless because btnSwitchRange_Click ignores them.
            btnSwitchRange_Click(null, null);
        }
    }
}
