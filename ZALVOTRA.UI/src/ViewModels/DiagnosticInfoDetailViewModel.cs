/*
 * Holds the diagnostic data for a detail window and a flag that tells the view whether its
 * cumulative values are empty. The constructor creates a new DiagnosticInfoVM and derives the flag
 * from it once.
 */
using PrinoTo.Framework.MVVM;
using PrinoTo.Models;
using PrinoTo.NngComm;
using PrinoTo.NngComm.DTOs;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("DiagnosticInfoDetailViewModel")]
    public class DiagnosticInfoDetailViewModel : WindowViewModelBase
    {
        private DiagnosticInfoVM _DiagnosticInfo;

        public IDelegateCommand CalibrationDownLoadCommand { get; private set; }

        public DiagnosticInfoVM DiagnosticInfo
        {
            get { return _DiagnosticInfo; }
            set
            {
                SetPropertyValue(ref _DiagnosticInfo, value, () => DiagnosticInfo);
            }
        }

        private bool _CumulativeIsEmpty;

        public bool CumulativeIsEmpty
        {
            get { return _CumulativeIsEmpty; }
            set { SetPropertyValue(ref _CumulativeIsEmpty, value, () => CumulativeIsEmpty); }
        }

        public DiagnosticInfoDetailViewModel(XFileInfo file)
        {
            DiagnosticInfo = new DiagnosticInfoVM();
            // Computed once here. Assigning a different DiagnosticInfo later does not update the
            // flag, and CumulativeValue must be non-null for Count to be read.
            CumulativeIsEmpty = DiagnosticInfo.CumulativeValue.Count == 0;
        }
    }
}
