/*
 * Draws a storage-usage cylinder whose fill brush and height follow a percentage. The same rules
 * run on two paths: the StorageSpacePercent change callback on every new value, and
 * CalStorageSpace once the control has loaded. Both pick SpaceLowFill once the percent reaches
 * LowStorageSpaceLine, else DefaultFill. Both set StorageCylinder to 0.2 units of height per
 * percent, with a 2-unit cover that is hidden at zero. StorageCylinder and StorageCylinderCover
 * come from the markup via InitializeComponent, so the constructor must run it before any of this
 * logic touches them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElsaBex.Wpf
{
    public partial class StorageSpacePercentUserControl : UserControl
    {
        /// <summary>
        /// The callback only fires when the value actually changes, so a control left at the 0.0
        /// default never reaches it; the Loaded handler covers that first render.
        /// </summary>
        public static readonly DependencyProperty StorageSpacePercentProperty =
            DependencyProperty.Register("StorageSpacePercent", typeof(double), typeof(StorageSpacePercentUserControl), new PropertyMetadata(0.0, StorageSpacePercentChanged));
        public double StorageSpacePercent
        {
            get { return (double)GetValue(StorageSpacePercentProperty); }
            set { SetValue(StorageSpacePercentProperty, value); }
        }
        /// <summary>
        /// Works on the new value from the event args rather than the property, since the static
        /// callback has no instance of its own; d is cast back to reach the named parts.
        /// </summary>
        private static void StorageSpacePercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StorageSpacePercentUserControl storageSpacePercentUserControl = d as StorageSpacePercentUserControl;
            // The comparison is inclusive: with the default line of 90, a value of exactly 90
            // already switches to SpaceLowFill.
            if((double)e.NewValue >= storageSpacePercentUserControl.LowStorageSpaceLine)
            {
                storageSpacePercentUserControl.StorageCylinder.Fill = storageSpacePercentUserControl.SpaceLowFill;
                storageSpacePercentUserControl.StorageCylinderCover.Fill = storageSpacePercentUserControl.SpaceLowFill;
            }
            else
            {
                storageSpacePercentUserControl.StorageCylinder.Fill = storageSpacePercentUserControl.DefaultFill;
                storageSpacePercentUserControl.StorageCylinderCover.Fill = storageSpacePercentUserControl.DefaultFill;
            }
            // Only an exact zero collapses both parts, so the 2-unit cover does not show as a
            // sliver for an empty store.
            if ((double)e.NewValue==0)
            {
                storageSpacePercentUserControl.StorageCylinder.Height = 0;
                storageSpacePercentUserControl.StorageCylinderCover.Height = 0;
            }
            else
            {
                // Height grows linearly; for example 50 percent gives 0.2 × 50 = 10 units and 100
                // percent gives 20.
                storageSpacePercentUserControl.StorageCylinder.Height = 0.2 * (double)e.NewValue;
                storageSpacePercentUserControl.StorageCylinderCover.Height = 2;
            }

        }
        /// <summary>
        /// Registered without a change callback, so moving the threshold recolours nothing until
        /// the percent changes or the control loads.
        /// </summary>
        public static readonly DependencyProperty LowStorageSpaceLineProperty =
            DependencyProperty.Register("LowStorageSpaceLine", typeof(double), typeof(StorageSpacePercentUserControl), new PropertyMetadata(90.0));
        public double LowStorageSpaceLine
        {
            get { return (double)GetValue(LowStorageSpaceLineProperty); }
            set { SetValue(LowStorageSpaceLineProperty, value); }
        }
        public static readonly DependencyProperty DefaultStrokeProperty =
            DependencyProperty.Register("DefaultStroke", typeof(Brush), typeof(StorageSpacePercentUserControl), new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#ACB7CE")));
        public Brush DefaultStroke
        {
            get { return (Brush)GetValue(DefaultStrokeProperty); }
            set { SetValue(DefaultStrokeProperty, value); }
        }
        public static readonly DependencyProperty DefaultFillProperty =
            DependencyProperty.Register("DefaultFill", typeof(Brush), typeof(StorageSpacePercentUserControl), new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#ACB7CE")));
        public Brush DefaultFill
        {
            get { return (Brush)GetValue(DefaultFillProperty); }
            set { SetValue(DefaultFillProperty, value); }
        }
        public static readonly DependencyProperty SpaceLowFillProperty =
            DependencyProperty.Register("SpaceLowFill", typeof(Brush), typeof(StorageSpacePercentUserControl), new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#FE3B30")));
        public Brush SpaceLowFill
        {
            get { return (Brush)GetValue(SpaceLowFillProperty); }
            set { SetValue(SpaceLowFillProperty, value); }
        }
        /// <summary>
        /// No metadata is given, so the default value is null.
        /// </summary>
        public static readonly DependencyProperty TextContentStyleProperty =
            DependencyProperty.Register("TextContentStyle", typeof(Style), typeof(StorageSpacePercentUserControl), null);
        public Style TextContentStyle
        {
            get { return (Style)GetValue(TextContentStyleProperty); }
            set { SetValue(TextContentStyleProperty, value); }
        }
        public StorageSpacePercentUserControl()
        {
            this.InitializeComponent();
            // Loaded is where the initial state gets applied, because the property callback may
            // never run for a default value.
            this.Loaded += OnLoaded;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.CalStorageSpace();
        }
        /// <summary>
        /// Repeats the callback's rules but reads the current property values, so it reflects any
        /// threshold or brushes set before load.
        /// </summary>
        private void CalStorageSpace()
        {
            if (this.StorageSpacePercent >= this.LowStorageSpaceLine)
            {
                this.StorageCylinder.Fill = this.SpaceLowFill;
                this.StorageCylinderCover.Fill = this.SpaceLowFill;
            }
            else
            {
                this.StorageCylinder.Fill = this.DefaultFill;
                this.StorageCylinderCover.Fill = this.DefaultFill;
            }
            if (this.StorageSpacePercent==0)
            {
               this.StorageCylinder.Height = 0;
               this.StorageCylinderCover.Height = 0;
            }
            else
            {
                this.StorageCylinder.Height = 0.2 * this.StorageSpacePercent;
                this.StorageCylinderCover.Height = 2;
            }
        }
    }
}
