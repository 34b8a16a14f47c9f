/*
 * Each row pairs an updater with the version texts the user may choose; assigning NewVersion looks
 * the text up among the stored packages and, on a match, points Updater.UpgradeFilePath at that
 * package's file. Rows built from a single version text store no packages, so their choice never
 * changes the updater's file. The remaining properties carry the row's result and forbid state to
 * the view through SetProperty notifications.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRA.Updater.Update
{
    /// <summary>
    /// One row of the update list. A row built from packages offers their versions; choosing one
    /// (NewVersion) hands that package's file to the updater.
    /// </summary>
    public class UpdateItem : ObservableObject
    {
        /// <summary>
        /// Filled only by the package-list constructor and searched by the NewVersion setter.
        /// </summary>
        private readonly List<IVersionInfo> _Packages = new List<IVersionInfo>();

        public string Name { get; private set; }

        public ObservableCollection<string> Versions { get; } = new ObservableCollection<string>();

        public IUpdater Updater { get; private set; }

        private string _OldVersion;
        public string OldVersion
        {
            get => _OldVersion;
            set => SetProperty(ref _OldVersion, value);
        }

        private string _NewVersion;
        public string NewVersion
        {
            get => _NewVersion;
            set
            {
                // SetProperty returns false for an unchanged value, so choosing the current
                // version again leaves the file path alone.
                if (!SetProperty(ref _NewVersion, value))
                    return;
                // Exact text match and the first package wins; with no match the updater keeps its
                // current file path.
                var package = _Packages.FirstOrDefault(o => o.GetVersionStr() == value);
                if (package != null)
                    Updater.UpgradeFilePath = package.Path;
            }
        }

        private bool _IsUpdateSuccessed;
        public bool IsUpdateSuccessed
        {
            get => _IsUpdateSuccessed;
            set => SetProperty(ref _IsUpdateSuccessed, value);
        }

        private bool _Finished;
        public bool Finished
        {
            get => _Finished;
            set => SetProperty(ref _Finished, value);
        }

        private string _UpdateResult = string.Empty;
        public string UpdateResult
        {
            get => _UpdateResult;
            set => SetProperty(ref _UpdateResult, value);
        }

        private bool _IsForbidUpgrade;
        public bool IsForbidUpgrade
        {
            get => _IsForbidUpgrade;
            private set => SetProperty(ref _IsForbidUpgrade, value);
        }

        private string _ForbidUpgradeSN = string.Empty;
        public string ForbidUpgradeSN
        {
            get => _ForbidUpgradeSN;
            private set => SetProperty(ref _ForbidUpgradeSN, value);
        }

        public UpdateItem(string name, bool isSingleVersion, string oldVersion, string newVersion, IUpdater updater)
        {
            Name = name;
            Updater = updater;
            OldVersion = oldVersion;
            Versions.Add(newVersion);
            // Runs the setter while _Packages is empty, so the updater's file path is left as it
            // was.
            NewVersion = newVersion;
        }

        /// <summary>
        /// The first package is chosen at first.
        /// </summary>
        public UpdateItem(string name, string oldVersion, List<IVersionInfo> packages, IUpdater updater)
        {
            Name = name;
            Updater = updater;
            OldVersion = oldVersion;
            // Stored before NewVersion is set so the setter can find the first package and hand
            // over its file.
            _Packages.AddRange(packages);
            foreach (var package in packages)
                Versions.Add(package.GetVersionStr());
            // With no packages this assigns null, which equals the initial value, so SetProperty
            // returns false and nothing else happens.
            NewVersion = Versions.FirstOrDefault();
        }

        /// <summary>
        /// Marks the row as not upgradable for the module with this serial number.
        /// </summary>
        public void SetForbidUpgrade(string sn)
        {
            ForbidUpgradeSN = sn;
            IsForbidUpgrade = true;
        }
    }
}
