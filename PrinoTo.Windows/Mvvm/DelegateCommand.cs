using System.Windows.Input;
using PrinoTo.Windows.Interfaces;

namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// Command over delegates. Unless automatic requery is disabled, WPF re-asks CanExecute whenever
    /// the CommandManager suggests it; RaiseCanExecuteChanged asks at once.
    /// </summary>
    public class DelegateCommand<T> : IDelegateCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;
        private readonly bool _isAutomaticRequeryDisabled;
        private EventHandler _canExecuteChanged;

        public DelegateCommand(Action<T> execute, bool isAutomaticRequeryDisabled = false)
            : this(execute, null, isAutomaticRequeryDisabled)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute, bool isAutomaticRequeryDisabled = false)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _isAutomaticRequeryDisabled = isAutomaticRequeryDisabled;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (!_isAutomaticRequeryDisabled)
                    CommandManager.RequerySuggested += value;
                _canExecuteChanged += value;
            }
            remove
            {
                if (!_isAutomaticRequeryDisabled)
                    CommandManager.RequerySuggested -= value;
                _canExecuteChanged -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }

        public void RaiseCanExecuteChanged()
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null or mismatched parameter gives default(T); a convertible value (e.g. the string "2"
        /// bound as CommandParameter for an int command) is converted.
        /// </summary>
        private static T Cast(object parameter)
        {
            if (parameter is T value)
                return value;
            if (parameter == null)
                return default;
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (parameter is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return (T)Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
            return default;
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, bool isAutomaticRequeryDisabled = false)
            : base(o => execute(), isAutomaticRequeryDisabled)
        {
        }

        public DelegateCommand(Action<object> execute, bool isAutomaticRequeryDisabled = false)
            : base(execute, isAutomaticRequeryDisabled)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute, bool isAutomaticRequeryDisabled = false)
            : base(o => execute(), o => canExecute(), isAutomaticRequeryDisabled)
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute, bool isAutomaticRequeryDisabled = false)
            : base(execute, canExecute, isAutomaticRequeryDisabled)
        {
        }
    }
}
