/*
 * A time-picker user control that sets its Language to the current culture, so WPF formats its
 * times for that culture and not for the default en-US.
 */
using PrinoTo.Windows.UI;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Selbera.Log;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// TimePickerDialog.xaml 的交互逻辑
    /// </summary>
    [ExportUserControlVisualizer("TimePickerDialog")]
    public partial class TimePickerDialog : UserControl
    {
        public TimePickerDialog()
        {
            InitializeComponent();
            // If the culture tag cannot be mapped, the exception is logged and the control keeps
            // its default language instead of failing to construct.
            try
            {
                Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }
    }
}
