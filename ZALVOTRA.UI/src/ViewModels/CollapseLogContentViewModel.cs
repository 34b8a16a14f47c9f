/*
 * Loads the whole text of one log file into a bindable property for a viewer window. The file is
 * read in the constructor, so the content is ready before the window is shown.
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
using System.Diagnostics.Eventing.Reader;
using System.IO;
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
    [ExportViewModel("CollapseLogContentViewModel")]
    public class CollapseLogContentViewModel : WindowViewModelBase
    {
        private string _CollapseLogContent;

        public string CollapseLogContent
        {
            get { return _CollapseLogContent; }
            set { SetPropertyValue(ref _CollapseLogContent, value, () => CollapseLogContent); }
        }

        public CollapseLogContentViewModel(string filePath)
        {
            InitPageData(filePath);
        }

        private void InitPageData(string filePath)
        {
            // ReadToEnd pulls the entire file into memory in one string. StreamReader uses a byte
            // order mark if present and otherwise reads as UTF-8. A missing file makes the
            // constructor throw. The using block closes the file once it has been read.
            using (StreamReader sr = new StreamReader(filePath))
            {
                CollapseLogContent = sr.ReadToEnd();
            }
        }
    }
}
