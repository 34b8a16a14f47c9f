using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZALVOTRA.ScreenCheck.UI
{
    /// <summary>
    /// A test window closes through CloseCommand (or its view model's End); the tester judges the screen.
    /// </summary>
    public abstract class TestViewModelBase : ObservableObject
    {
        private readonly Action _Close;

        public RelayCommand CloseCommand { get; }

        protected TestViewModelBase(Action close)
        {
            _Close = close;
            CloseCommand = new RelayCommand(End);
        }

        protected void End()
        {
            _Close?.Invoke();
        }
    }
}
