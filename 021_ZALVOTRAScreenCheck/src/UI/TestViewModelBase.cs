using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZALVOTRA.ScreenCheck.UI
{
    /// <summary>
    /// A test ends with Pass or Fail, which records the result and closes the window.
    /// </summary>
    public abstract class TestViewModelBase : ObservableObject
    {
        private readonly Action _Close;

        /// <summary>
        /// Null until the test is ended.
        /// </summary>
        public bool? Result { get; private set; }

        public RelayCommand PassCommand { get; }

        public RelayCommand FailCommand { get; }

        protected TestViewModelBase(Action close)
        {
            _Close = close;
            PassCommand = new RelayCommand(() => End(true));
            FailCommand = new RelayCommand(() => End(false));
        }

        protected void End(bool result)
        {
            Result = result;
            _Close?.Invoke();
        }
    }
}
