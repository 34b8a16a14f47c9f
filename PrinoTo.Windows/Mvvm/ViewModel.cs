using System.Windows;
using System.Windows.Threading;

namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// View model base: change notification, calls on the UI dispatcher, and the close request a
    /// window answers by closing.
    /// </summary>
    public class ViewModel : SimpleViewModel, IDisposable
    {
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        protected Dispatcher Dispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Runs the action on the UI thread and waits for it; on the UI thread it runs at once.
        /// </summary>
        public void DispatcherInvoke(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Runs the function on the UI thread and returns its result.
        /// </summary>
        public TResult DispatcherInvoke<TResult>(Func<TResult> func)
        {
            if (Dispatcher.CheckAccess())
                return func();
            return Dispatcher.Invoke(func);
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting.
        /// </summary>
        public void DispatcherBeginInvoke(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Asks the window showing this view model to close with the given dialog result.
        /// </summary>
        public void RaiseCloseRequest(bool? dialogResult)
        {
            CloseRequest?.Invoke(this, new CloseRequestEventArgs(dialogResult));
        }

        /// <summary>
        /// Called by the visualizer after the window showing this view model has closed.
        /// </summary>
        public virtual void OnClosed(EventArgs e)
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                CloseRequest = null;
        }
    }
}
