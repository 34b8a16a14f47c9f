/*
 * A progress dialog that binds to its own dependency properties and recomputes its bar and percent
 * text each time the current or total count is set through the CLR setters. SetCompleted switches
 * to the finished state, and the OK or Cancel button closes it with a true or false dialog result.
 */
using PrinoTo.Framework;
using System;
using System.Windows;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// ProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDialog : WindowBase
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
            nameof(Name), typeof(string), typeof(ProgressDialog), new PropertyMetadata(string.Empty));

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty CurrentNumberProperty = DependencyProperty.Register(
            nameof(CurrentNumber), typeof(int), typeof(ProgressDialog), new PropertyMetadata(0));

        /// <summary>
        /// Only this setter calls SetProgress; no property-changed callback is registered, so a
        /// change made through SetValue or a binding does not refresh the bar.
        /// </summary>
        public int CurrentNumber
        {
            get { return (int)GetValue(CurrentNumberProperty); }
            set
            {
                SetValue(CurrentNumberProperty, value);

                SetProgress();
            }
        }

        public static readonly DependencyProperty TotalNumberProperty = DependencyProperty.Register(
            nameof(TotalNumber), typeof(int), typeof(ProgressDialog), new PropertyMetadata(0));

        public int TotalNumber
        {
            get { return (int)GetValue(TotalNumberProperty); }
            set
            {
                SetValue(TotalNumberProperty, value);

                SetProgress();
            }
        }

        /// <summary>
        /// DataContext is set to the dialog itself so the XAML can bind to Name and the counts, and
        /// assigning TotalNumber runs SetProgress, which starts the bar at 0.00 because
        /// CurrentNumber is still 0.
        /// </summary>
        public ProgressDialog(string title, string message, int totalNumber)
        {
            InitializeComponent();

            DataContext = this;

            txbTitle.Text = title;
            txbMessage.Text = message;
            TotalNumber = totalNumber;
        }

        private void CloseWindow(bool result)
        {
            DialogResult = result;

            Close();
        }

        /// <summary>
        /// Forces 100 percent whatever the counts are, and shows OK in place of Cancel so the user
        /// can confirm the result.
        /// </summary>
        public void SetCompleted()
        {
            progressBar.Value = 100;
            txbPercent.Text = "100.00";
            borderOK.Visibility = Visibility.Visible;
            borderCancel.Visibility = Visibility.Hidden;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }

        /// <summary>
        /// Reports the items finished before the current one: with CurrentNumber 3 and TotalNumber
        /// 8, (3 - 1) / 8 * 100 gives 25.00. A count of zero or less leaves the value at 0.
        /// </summary>
        private void SetProgress()
        {
            double value = 0.0;
            if (CurrentNumber > 0 && TotalNumber > 0)
            {
                value = ((double)CurrentNumber - 1) / TotalNumber * 100;
            }

            value = Math.Round(value, 2);

            progressBar.Value = value;
            // The format string is built as "{0:F2}", so the text always shows two decimals,
            // matching the rounding above.
            txbPercent.Text = string.Format("{0:F" + 2.ToString() + "}", value);


            // Every progress update shows Cancel and hides OK, which undoes an earlier
            // SetCompleted if a count is set afterwards.
            borderOK.Visibility = Visibility.Hidden;
            borderCancel.Visibility = Visibility.Visible;
        }
    }
}
