// Stand-in for MaterialDesignThemes.Wpf.DialogHost (MaterialDesignThemes package, not served here):
// a ContentControl that shows one dialog at a time; Show awaits until CloseDialog closes it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogHost : ContentControl
    {
        private static readonly List<DialogHost> LoadedInstances = new List<DialogHost>();

        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register(nameof(Identifier), typeof(object), typeof(DialogHost), new PropertyMetadata(null));
        public object Identifier { get => GetValue(IdentifierProperty); set => SetValue(IdentifierProperty, value); }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DialogHost), new PropertyMetadata(false));
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));
        public object DialogContent { get => GetValue(DialogContentProperty); set => SetValue(DialogContentProperty, value); }

        private TaskCompletionSource<object> _result;
        private DialogClosingEventHandler _closing;

        public DialogHost()
        {
            Loaded += (s, e) => { if (!LoadedInstances.Contains(this)) LoadedInstances.Add(this); };
            Unloaded += (s, e) => LoadedInstances.Remove(this);
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => InternalClose(e.Parameter)));
        }

        public static Task<object> Show(object content, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler) => Show(content, null, openedEventHandler, closingEventHandler);

        /// <summary>
        /// closeOnClickAway: this stand-in closes only through CloseDialog or CloseDialogCommand.
        /// </summary>
        public static Task<object> Show(object content, object dialogIdentifier, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler, bool closeOnClickAway = false)
        {
            DialogHost host = GetInstance(dialogIdentifier);
            if (host.IsOpen)
                throw new InvalidOperationException("DialogHost is already open.");
            host._result = new TaskCompletionSource<object>();
            host._closing = closingEventHandler;
            host.DialogContent = content;
            host.IsOpen = true;
            // The opened handler gets empty arguments here; the package's DialogOpenedEventArgs
            // carries the dialog Session.
            openedEventHandler?.Invoke(host, new DialogOpenedEventArgs());
            return host._result.Task;
        }

        public static void CloseDialog(object dialogIdentifier, object parameter)
        {
            GetInstance(dialogIdentifier).InternalClose(parameter);
        }

        private void InternalClose(object parameter)
        {
            if (!IsOpen)
                return;
            // The closing handler gets empty arguments, so it cannot read the parameter or cancel,
            // and the dialog always closes; MaterialDesignThemes' DialogClosingEventArgs offers
            // Parameter and Cancel(), and a cancel keeps the dialog open.
            _closing?.Invoke(this, new DialogClosingEventArgs());
            IsOpen = false;
            DialogContent = null;
            _result.TrySetResult(parameter);
        }

        private static DialogHost GetInstance(object dialogIdentifier)
        {
            var targets = LoadedInstances.Where(h => dialogIdentifier == null || Equals(dialogIdentifier, h.Identifier)).ToList();
            if (targets.Count == 0)
                throw new InvalidOperationException("No loaded DialogHost instances.");
            if (targets.Count > 1)
                throw new InvalidOperationException("Multiple viable DialogHosts. Specify a unique Identifier on each DialogHost.");
            return targets[0];
        }
    }

    public class DialogOpenedEventArgs : RoutedEventArgs
    {
    }

    public class DialogClosingEventArgs : RoutedEventArgs
    {
    }
}
