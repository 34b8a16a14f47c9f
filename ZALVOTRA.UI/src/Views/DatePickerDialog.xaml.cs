using System.Windows.Controls;
using PrinoTo.Windows.UI;

namespace ZALVOTRA.Views
{
    /// <summary>
    /// The date picking dialog of DatePickerDialogViewModel.
    /// </summary>
    [ExportUserControlVisualizer("DatePickerDialog")]
    public partial class DatePickerDialog : UserControl
    {
        public DatePickerDialog()
        {
            InitializeComponent();
        }
    }
}
