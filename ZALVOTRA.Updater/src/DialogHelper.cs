/*
 * Holds the state the updater's main window binds to: the rows of UpgradeInfos, commands assigned
 * from outside, and progress and stage flags that raise change notifications through
 * ObservableObject's SetProperty so the bound view refreshes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRA.Updater.Update;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// MainWindow's view model: the update list, the three step commands, and the running
    /// message and percentage.
    /// </summary>
    public class DialogHelper : ObservableObject
    {
        public Window Owner { get; private set; }

        /// <summary>
        /// The commands are not created here; whoever builds this object assigns them.
        /// </summary>
        public ICommand StartUpdateCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand ConfirmUpdateResultCommand { get; set; }

        /// <summary>
        /// Replacing the collection itself raises no change notification, so rows should be added
        /// to or removed from this instance instead.
        /// </summary>
        public ObservableCollection<UpdateItem> UpgradeInfos { get; set; } = new ObservableCollection<UpdateItem>();

        private bool _IsStartUpdate;
        public bool IsStartUpdate
        {
            get => _IsStartUpdate;
            set => SetProperty(ref _IsStartUpdate, value);
        }

        private bool _IsComplete;
        public bool IsComplete
        {
            get => _IsComplete;
            set => SetProperty(ref _IsComplete, value);
        }

        private string _ProgressMessage = string.Empty;
        public string ProgressMessage
        {
            get => _ProgressMessage;
            set => SetProperty(ref _ProgressMessage, value);
        }

        private double _ProgressPercent;
        public double ProgressPercent
        {
            get => _ProgressPercent;
            set => SetProperty(ref _ProgressPercent, value);
        }

        public DialogHelper(Window owner)
        {
            Owner = owner;
        }
    }
}
