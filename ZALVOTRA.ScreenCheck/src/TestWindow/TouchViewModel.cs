using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck.TestWindow
{
    /// <summary>
    /// Keeps the touch log the window writes: the last touch-down and touch-up texts and the
    /// running list of pairs.
    /// </summary>
    public partial class TouchViewModel : TestViewModelBase
    {
        [ObservableProperty]
        private string _MouseDownStr = string.Empty;

        [ObservableProperty]
        private string _MouseUpStr = string.Empty;

        [ObservableProperty]
        private string _CoordinateStr = string.Empty;

        public RelayCommand ClearCommand { get; }

        public TouchViewModel(Action close)
            : base(close)
        {
            ClearCommand = new RelayCommand(() => CoordinateStr = string.Empty);
        }
    }
}
