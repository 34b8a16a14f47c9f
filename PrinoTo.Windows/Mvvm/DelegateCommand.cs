using PrinoTo.Windows.Interfaces;

namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// Command over a delegate. No caller gives a CanExecute test, so the command can always run
    /// and there is nothing to requery (isAutomaticRequeryDisabled changes nothing).
    /// </summary>
    public class DelegateCommand<T> : IDelegateCommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute, bool isAutomaticRequeryDisabled = false)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(Cast(parameter));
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
    }
}
