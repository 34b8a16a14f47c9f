/*
 * Lists the .log files in the configured collapse log folder, newest first, and opens a chosen
 * file in a content dialog. The constructor builds the list once and no refresh is shown.
 * IsHaveLogs starts true and turns false only when no file is found, so the view can switch to an
 * empty state. OpenLogCommand passes the selected entry's path to a new
 * CollapseLogContentViewModel shown in the "CollapseLogContentWindow" dialog.
 */
using PrinoTo.Controls.UC.Framework.Behavior;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Logging;
using PrinoTo.Utils;
using Microsoft.Win32;
using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm;
using ZALVOTRA.UKMan;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Path = System.IO.Path;
using PrinoTo.Windows.Interfaces;
using System.Windows.Forms;
using PrinoTo.Windows.Mvvm;
using PrinoTo.Configuration;
using PrinoTo.NngComm.Enums;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("CollapseLogViewModel")]
    public class CollapseLogViewModel : WindowViewModelBase
    {
      
        private List<CollapseLogFileInfo> _CollapseLogs;

        /// <summary>
        /// With a three-letter extension, GetFiles also matches longer extensions that start with
        /// it, such as ".logs".
        /// </summary>
        const string _logSuffix = "*.log";
        public IDelegateCommand OpenLogCommand { get; private set; }

        public List<CollapseLogFileInfo> CollapseLogs
        {
            get { return _CollapseLogs; }
            set { SetPropertyValue(ref _CollapseLogs, value, () => CollapseLogs); }
        }

        public bool IsHaveLogs
        {
            get { return _IsHaveLogs; }
            set { SetPropertyValue(ref _IsHaveLogs, value, () => IsHaveLogs); }
        }

        /// <summary>
        /// Starts true so the list view is the default; InitCollapseLog only ever sets it to false.
        /// </summary>
        private bool _IsHaveLogs = true;

        public CollapseLogViewModel()
        {
            OpenLogCommand = new DelegateCommand<CollapseLogFileInfo>(OpenLog);
            InitCollapseLog();
        }

        /// <summary>
        /// The command parameter must be a list entry. Its FullPath is read directly, so a null
        /// parameter throws.
        /// </summary>
        private void OpenLog(CollapseLogFileInfo obj)
        {
            CollapseLogContentViewModel collapseLogContentVm = new CollapseLogContentViewModel(obj.FullPath);
            this._uiVisualizer.ShowDialog("CollapseLogContentWindow", collapseLogContentVm);
        }


        private void InitCollapseLog()
        {
            //取日志路径
            string foldPath = PathConfig.Instance.CollapseLogPath;
            //获取文件夹下的所有日志数据
            DirectoryInfo dir = new DirectoryInfo(foldPath);
            // A missing folder is created so that GetFiles does not throw, and the list then
            // simply comes out empty.
            if (!dir.Exists)
                dir.Create();
            // Searches the top folder only; files in subfolders are not listed.
            FileInfo[] files = dir.GetFiles(_logSuffix);
            // Items are added to a plain List, which raises no change notification. The view sees
            // the files through the reassignment after sorting.
            CollapseLogs = new List<CollapseLogFileInfo>();
            foreach (var info in files)
            {
                CollapseLogs.Add(new CollapseLogFileInfo
                    { FullPath = info.FullName, FileName = info.Name, CreatTime = info.CreationTime });
            }


            // Builds a new list in descending creation time. For example, files created at 10:00
            // and at 11:00 list as 11:00 first, and equal times keep their GetFiles order.
            CollapseLogs = CollapseLogs.OrderByDescending(p => p.CreatTime).ToList();

            if (CollapseLogs.Count == 0)
            {
                IsHaveLogs = false;

            }
        }
        
      

        /// <summary>
        /// One row of the log list. Each property raises change notification through
        /// SetPropertyValue.
        /// </summary>
        public class CollapseLogFileInfo : SimpleViewModel
        {
            

            private string _FullPath;
            private string _FileName;
            private DateTime _CreatTime;

            public string FullPath
            {
                get { return _FullPath; }
                set { SetPropertyValue(ref _FullPath, value, () => FullPath); }
            }

            public string FileName
            {
                get { return _FileName; }
                set { SetPropertyValue(ref _FileName, value, () => FileName); }
            }

            public DateTime CreatTime
            {
                get { return _CreatTime; }
                set { SetPropertyValue(ref _CreatTime, value, () => CreatTime); }
            }
        }
    }
}
