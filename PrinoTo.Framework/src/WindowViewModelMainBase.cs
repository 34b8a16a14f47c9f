using System.Collections.ObjectModel;
using System.Windows.Threading;
using PrinoTo.Core.Services;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Framework.MVVM
{
    /// <summary>
    /// View model of a window that hosts MaterialDesign dialogs: each dialog gets its own
    /// DialogHost, listed in DialogHostIdentifiers (the window template shows one host per entry),
    /// and removed after the dialog returns.
    /// </summary>
    public class WindowViewModelMainBase : ViewModel
    {
        public WindowViewModelMainBase()
        {
            SaveCommand = new DelegateCommand(Save);
        }

        /// <summary>
        /// Opens the windows this view model navigates to.
        /// </summary>
        protected readonly IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();

        public ObservableCollection<string> DialogHostIdentifiers { get; } = new ObservableCollection<string>();

        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// Adds a DialogHost for one dialog and returns its identifier once the window has laid it out.
        /// </summary>
        public async Task<string> GetDialogHostIdentifier()
        {
            string identifier = Guid.NewGuid().ToString();
            DispatcherInvoke(() => DialogHostIdentifiers.Add(identifier));
            await Dispatcher.InvokeAsync(() => { }, DispatcherPriority.Loaded);
            return identifier;
        }

        public void RemoveDialogHost(string identifier)
        {
            DispatcherInvoke(() => DialogHostIdentifiers.Remove(identifier));
        }

        /// <summary>
        /// Joins texts the way MultiLanguageConverter does: run together for Chinese and Japanese,
        /// one space between parts otherwise.
        /// </summary>
        public string CombineMultiLanguage(List<string> texts)
        {
            return (string)new MultiLanguageConverter().Convert(texts?.Cast<object>().ToArray(), typeof(string), null, null);
        }

        public virtual void Save()
        {
        }
    }
}
