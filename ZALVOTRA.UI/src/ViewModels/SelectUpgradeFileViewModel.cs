/*
 * Lists the firmware upgrade packages found in the top folder of the drive given by
 * SystemStatusManager.Instance.UDiskDrive, and hands the chosen package to a decompression dialog.
 * The constructor sets IsSearchingPackage and starts FindUpgradeFile on a thread-pool task. That
 * method adds one SelectUpgradeFileListItem to ListUpgradePackage for each matching ".ppiupdate"
 * file, sorts the list newest first, clears IsSearchingPackage and sets IsHavePackage from the
 * count. SelectUpgradePackageCommand passes a list item to SelectUpgradePackage, which wraps it in
 * a DecompressionViewModel and opens the "DecompressionWindow" dialog.
 */
using PrinoTo.Models;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selbera.Log.Fluent;
using PrinoTo.Framework;
using System.IO;
using ZALVOTRA.MasterStyle;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// Window view model exported under the key "SelectUpgradeFileViewModel". Its state is the
    /// package list plus two flags: one shows whether a search is running and one shows whether
    /// anything was found.
    /// </summary>
    [ExportViewModel("SelectUpgradeFileViewModel")]
    public class SelectUpgradeFileViewModel : WindowViewModelBase
    {

        /// <summary>
        /// One row of the package list. FindUpgradeFile fills LastWriteTime, Size, PackagePath,
        /// Version, PackageTypeName, PackageName and PackageType. IconKey keeps its default and the
        /// four numeric version parts stay 0.
        /// </summary>
        public class SelectUpgradeFileListItem : ViewModel
        {
            /// <summary>
            /// 图标Key
            /// </summary>
            string _IconKey = "databackup_disk_imgDrawingImage";
            public string IconKey
            {
                get
                {
                    return _IconKey;
                }
                set
                {
                    SetPropertyValue(ref _IconKey, value, () => IconKey);
                }
            }

            /// <summary>
            /// Separate version parts. Nothing in this class parses Version into them, so they
            /// remain 0 for items built by FindUpgradeFile.
            /// </summary>
            int _MajorVersion = 0;
            public int MajorVersion
            {
                get
                {
                    return _MajorVersion;
                }
                set
                {
                    SetPropertyValue(ref _MajorVersion, value, () => MajorVersion);
                }
            }
            int _MinorVersion = 0;
            public int MinorVersion
            {
                get
                {
                    return _MinorVersion;
                }
                set
                {
                    SetPropertyValue(ref _MinorVersion, value, () => MinorVersion);
                }
            }
            int _BuildVersion = 0;
            public int BuildVersion
            {
                get
                {
                    return _BuildVersion;
                }
                set
                {
                    SetPropertyValue(ref _BuildVersion, value, () => BuildVersion);
                }
            }
            int _RevisionVersion = 0;
            public int RevisionVersion
            {
                get
                {
                    return _RevisionVersion;
                }
                set
                {
                    SetPropertyValue(ref _RevisionVersion, value, () => RevisionVersion);
                }
            }

            /// <summary>
            /// Sort key: FindUpgradeFile orders the list by this value, newest first.
            /// </summary>
            DateTime _LastWriteTime;
            public DateTime LastWriteTime
            {
                get
                {
                    return _LastWriteTime;
                }
                set
                {
                    SetPropertyValue(ref _LastWriteTime, value, () => LastWriteTime);
                }
            }
            /// <summary>
            /// Already formatted text such as "2MB", rounded up to whole mebibytes.
            /// </summary>
            string _Size;
            public string Size
            {
                get
                {
                    return _Size;
                }
                set
                {
                    SetPropertyValue(ref _Size, value, () => Size);
                }
            }

            string _Version;
            public string Version
            {
                get
                {
                    return _Version;
                }
                set
                {
                    SetPropertyValue(ref _Version, value, () => Version);
                }
            }
            private string _packageName;

            public string PackageName
            {
                get => _packageName;
                set
                {
                    SetPropertyValue(ref _packageName, value, nameof(PackageName));
                }
            }

            string _PackageTypeName;
            public string PackageTypeName
            {
                get
                {
                    return _PackageTypeName;
                }
                set
                {
                    SetPropertyValue(ref _PackageTypeName, value, () => PackageTypeName);
                }
            }
            private string _packagePath;

            /// <summary>
            /// 升级包文件路径
            /// </summary>
            public string PackagePath
            {
                get => _packagePath;
                set
                {
                    SetPropertyValue(ref _packagePath, value, nameof(PackagePath));
                }
            }
            private UpgradePackageType _packageType;

            /// <summary>
            /// 升级包类型
            /// </summary>
            public UpgradePackageType PackageType
            {
                get => _packageType;
                set
                {
                    SetPropertyValue(ref _packageType, value, nameof(PackageType));
                }
            }
        }

        public const string _languagePackageMark = "LANG";
        public const string _firmWarePackageMark = "FIRMWARE";
        /// <summary>
        /// Wraps the rounded-up megabyte count computed in FindUpgradeFile.
        /// </summary>
        private const string _MBFormat = "{0}MB";
        private const string _VersionFormat = "{0}.{1}.{2}.{3}";
        /// <summary>
        /// File name first, then the localized package type in parentheses.
        /// </summary>
        private const string _PackageNameFormat = "{0}({1})";

        /// <summary>
        /// Replaced whole rather than changed in place: a new list is assigned when a search starts
        /// and a sorted copy is assigned when it ends. Items are added to the first list before the
        /// sorted copy replaces it.
        /// </summary>
        List<SelectUpgradeFileListItem> _ListUpgradePackage;

        public IDelegateCommand SelectUpgradePackageCommand { get; private set; }

        public List<SelectUpgradeFileListItem> ListUpgradePackage
        {
            get
            {
                return _ListUpgradePackage;
            }
            set
            {
                SetPropertyValue(ref _ListUpgradePackage, value, () => ListUpgradePackage);
            }
        }

        /// <summary>
        /// True only after a search that finished and found at least one package. An exception
        /// during the search leaves it unchanged.
        /// </summary>
        bool _IsHavePackage = false;
        public bool IsHavePackage
        {
            get
            {
                return _IsHavePackage;
            }
            set
            {
                SetPropertyValue(ref _IsHavePackage, value, () => IsHavePackage);
            }
        }

        /// <summary>
        /// True from construction until FindUpgradeFile ends, whether it ends normally or through
        /// an exception.
        /// </summary>
        bool _IsSearchingPackage = false;
        public bool IsSearchingPackage
        {
            get
            {
                return _IsSearchingPackage;
            }
            set
            {
                SetPropertyValue(ref _IsSearchingPackage, value, () => IsSearchingPackage);
            }
        }

        public SelectUpgradeFileViewModel()
        {
            SelectUpgradePackageCommand = new DelegateCommand<SelectUpgradeFileListItem>(SelectUpgradePackage, false);

            // Set before the task starts so the view shows the searching state at once. The search
            // runs on the thread pool, so the constructor returns without waiting on drive access.
            IsSearchingPackage = true;
            Task.Run(() => FindUpgradeFile());
        }
        /// <summary>
        /// Matches any name ending in ".ppiupdate". The match is case-sensitive, so a name such as
        /// "A.PPIUPDATE" is skipped even if the file search returns it.
        /// </summary>
        string _upgradePackageNameFormat = @"(.*)(\.ppiupdate)$";       //升级包文件名格式（正则）
        public async void FindUpgradeFile()
        {
            // A fresh list on each call, so an earlier result is never reused. If there is no
            // drive path, the list stays empty and IsHavePackage ends false.
            ListUpgradePackage = new List<SelectUpgradeFileListItem>();
            string usbDrivePath = SystemStatusManager.Instance.UDiskDrive;
            try
            {
                if(!string.IsNullOrEmpty(usbDrivePath))
                {
                    //固件升级包查找
                    string[] files = Directory.GetFiles(usbDrivePath, "*.ppiupdate", System.IO.SearchOption.TopDirectoryOnly);

                    Regex regex = new Regex(_upgradePackageNameFormat);

                    foreach (var item in files)
                    {

                        string name = Path.GetFileName(item);
                        if (regex.IsMatch(name))
                        {
                            FileInfo fileInfo = new FileInfo(item);
                            // Dividing as decimal keeps the fraction so Math.Ceiling can round it
                            // up. For example, 1,572,864 bytes is 1.5, which rounds to 2 and gives
                            // "2MB"; an empty file gives "0MB".
                            var size = string.Format(_MBFormat, Math.Ceiling(fileInfo.Length / (decimal)1048576).ToString());
                            SelectUpgradeFileListItem listItem = new SelectUpgradeFileListItem()
                            {
                                LastWriteTime = fileInfo.LastWriteTime,
                                Size = size,
                                PackagePath = item,
                            };
                            listItem.Version = name.Replace(".ppiupdate", "").Replace("ZALVOTRA.", "").Replace("FIRMWARE.", "");
                            listItem.PackageTypeName = LanguageHelper.LanguageResource["Firmware"].ToString();
                            // Shows the file name followed by the localized type, for example
                            // "ZALVOTRA.FIRMWARE.1.2.3.4.ppiupdate(Firmware)" when that resource
                            // text is "Firmware".
                            listItem.PackageName = string.Format(_PackageNameFormat, name, listItem.PackageTypeName);
                            // Every package found by this search is marked as Firmware.
                            listItem.PackageType = UpgradePackageType.Firmware;
                            ListUpgradePackage.Add(listItem);
                        }
                    }
                }

                // OrderByDescending plus ToList builds a new list, so the setter receives a
                // different reference from the one filled above.
                ListUpgradePackage = ListUpgradePackage.OrderByDescending(o => o.LastWriteTime).ToList();
                IsSearchingPackage = false;
                if (ListUpgradePackage.Count > 0)
                {
                    IsHavePackage = true;
                }
                else
                    IsHavePackage = false;
            }
            catch (Exception ex)
            {
                // On any failure, such as the drive going away mid-search, the searching flag is
                // still cleared and the message is logged. The list keeps whatever was added
                // before the failure, unsorted.
                IsSearchingPackage = false;
                Log.Error(ex.Message);
                await DispatcherInvoke(async () =>
                {
                });

            }


        }

        /// <summary>
        /// Runs when SelectUpgradePackageCommand fires with a list item. The item is passed as it
        /// is to a new DecompressionViewModel, which is shown as the "DecompressionWindow" dialog.
        /// </summary>
        private async void SelectUpgradePackage(SelectUpgradeFileListItem obj)
        {
            DecompressionViewModel decompressionVM = new DecompressionViewModel(obj);
            _uiVisualizer.ShowDialog("DecompressionWindow", decompressionVM);
        }

        private bool CheckVersion(int majorVersion, int minorVersion, int buildVersion, int revisionVersion)
        {
            return true;
        }
  
    }
}
