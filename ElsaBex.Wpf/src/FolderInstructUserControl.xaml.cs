/*
 * Shows a folder breadcrumb driven by the FolderDatas collection, where the last entry is the
 * current folder and earlier entries are its ancestors. OnCollectionChanged rebuilds the view on
 * every add or remove: with one entry only the root panel qbwj shows, and with more the list lb
 * shows up to three ancestors plus the current name. The two click handlers trim FolderDatas and
 * run Command with the folder to open, and their removals feed back into OnCollectionChanged.
 * Replacing FolderDatas only moves the subscription; the view first updates at the new
 * collection's next change.
 */
namespace ElsaBex.Wpf
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;


    /// <summary>
    /// FolderInstructUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FolderInstructUserControl : UserControl
    {
        public static readonly DependencyProperty FirstLevelTitleProperty = DependencyProperty.Register("FirstLevelTitle", typeof(string), typeof(FolderInstructUserControl), new PropertyMetadata("全部文件"));
        public static readonly DependencyProperty ReturnButtonContentProperty = DependencyProperty.Register("ReturnButtonContent", typeof(string), typeof(FolderInstructUserControl), new PropertyMetadata("返回上一级"));
        /// <summary>
        /// The change callback swaps the CollectionChanged subscription whenever a different
        /// collection is assigned.
        /// </summary>
        public static readonly DependencyProperty FolderDatasProperty = DependencyProperty.Register("FolderDatas", typeof(ObservableCollection<FolderIdAndName>), typeof(FolderInstructUserControl), new PropertyMetadata(null, FolderDatasChanged));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(FolderInstructUserControl), new PropertyMetadata());
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(FolderInstructUserControl), new PropertyMetadata());
        public string FirstLevelTitle
        {
            get { return (string)GetValue(FirstLevelTitleProperty); }
            set { SetValue(FirstLevelTitleProperty, value); }
        }
        public string ReturnButtonContent
        {
            get { return (string)GetValue(ReturnButtonContentProperty); }
            set { SetValue(ReturnButtonContentProperty, value); }
        }

        public FolderInstructUserControl()
        {
            InitializeComponent();

            // The starting state matches a root-level breadcrumb before any collection change
            // arrives.
            this.qbwj.Visibility = Visibility.Visible;
            this.lb.Visibility = Visibility.Collapsed;
        }

        public ObservableCollection<FolderIdAndName> FolderDatas
        {
            get { return (ObservableCollection<FolderIdAndName>)GetValue(FolderDatasProperty); }
            set { SetValue(FolderDatasProperty, value); }
        }

        private static void FolderDatasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unhooks from the previous collection so its later changes stop updating this
            // control.
            if (e.OldValue is ObservableCollection<FolderIdAndName> oldCollection && d is FolderInstructUserControl control)
            {
                oldCollection.CollectionChanged -= control.OnCollectionChanged;
            }

            if (d is FolderInstructUserControl newControl && e.NewValue is ObservableCollection<FolderIdAndName> newCollection && e.NewValue != e.OldValue)
            {
                newCollection.CollectionChanged += newControl.OnCollectionChanged;
            }
        }
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // 处理集合变化的逻辑
            if (sender is ObservableCollection<FolderIdAndName> collection)
            {
                if (collection.Count > 1)
                {
                    this.qbwj.Visibility = Visibility.Collapsed;
                    this.lb.Visibility = Visibility.Visible;

                    var transitionFolderNames = new System.Collections.Generic.List<FolderIdAndName>();

                    if (collection.Count > 4)
                    {
                        this.dian.Visibility = Visibility.Visible;
                        // Example: with 6 entries, i runs from 2 to 4, so entries 2 to 4 are
                        // listed, entry 5 goes to Current, and dian marks the hidden entries 0 and
                        // 1.
                        for (int i = collection.Count - 4; i < collection.Count - 1; i++)
                        {
                            transitionFolderNames.Add(collection[i]);
                        }
                    }
                    else
                    {
                        this.dian.Visibility = Visibility.Collapsed;
                        // With 2 to 4 entries, every entry but the last is listed; for example, 3
                        // entries list 0 and 1.
                        for (int i = 0; i < collection.Count - 1; i++)
                        {
                            transitionFolderNames.Add(collection[i]);
                        }
                    }

                    // A new plain list is built each time, so the ListBox changes only when this
                    // handler runs again.
                    this.listBox.ItemsSource = transitionFolderNames;

                    this.Current.Text = collection[collection.Count - 1].Name;
                }
                else
                {
                    // With exactly one entry, the root panel shows that entry's name; with zero
                    // entries nothing is changed and the previous view stays.
                    if (collection.Count > 0)
                    {
                        this.qbwj.Visibility = Visibility.Visible;
                        this.Current.Text = collection[0].Name;
                        this.lb.Visibility = Visibility.Collapsed;

                    }
                }
            }

        }

        /// <summary>
        /// 命令
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 命令参数
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        //文件夹返回按钮点击
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (Command != null)
            {
                // Expects at least one entry; on an empty collection, FolderDatas[0] throws.
                if (FolderDatas.Count <= 1)
                {
                    // Set here because removing the last entry leaves zero entries, a case that
                    // OnCollectionChanged leaves untouched.
                    this.qbwj.Visibility = Visibility.Visible;
                    this.lb.Visibility = Visibility.Collapsed;

                    Command.Execute(FolderDatas[0]);

                    FolderDatas.Remove(FolderDatas[0]);

                }
                else
                {
                    // Runs the command for the parent before dropping the current entry; for
                    // example, [A,B,C] executes B and leaves [A,B].
                    Command.Execute(FolderDatas[FolderDatas.Count - 2]);

                    FolderDatas.Remove(FolderDatas[FolderDatas.Count - 1]);
                }


            }
        }

        //文件夹item点击
        private void FolderItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                if (Command != null)
                {
                    // If no entry matches the button's Tag, current is null and IndexOf returns
                    // -1, so length equals Count, every entry is removed and Execute gets null.
                    FolderIdAndName current = FolderDatas.FirstOrDefault(x => x.ID == button.Tag);

                    //判断当前点击的index
                    int index = FolderDatas.IndexOf(current);

                    //获取长度
                    int length = FolderDatas.Count - index - 1;

                    //删除
                    for (int i = 0; i < length; i++)
                    {
                        // Removes from the end, with one CollectionChanged per removal; for
                        // example, [A,B,C,D] with B clicked (index 1, length 2) drops D, then C.
                        FolderDatas.Remove(FolderDatas[FolderDatas.Count - 1]);
                    }

                    // Unlike GoBack, the command runs after trimming, so the clicked folder is
                    // already the last entry.
                    Command.Execute(current);
                }


            }
        }
    }

    /// <summary>
    /// Name is what the breadcrumb displays; ID is what FolderItem_Click compares with a button's
    /// Tag.
    /// </summary>
    public class FolderIdAndName
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
