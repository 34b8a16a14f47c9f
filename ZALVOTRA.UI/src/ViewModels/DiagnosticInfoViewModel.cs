/*
 * Backs a window that lists diagnostic entries and offers a collapsible search panel with three
 * filters: a module type selector, a second-level parameter selector shown only for the system
 * board and IPC board modules, and a start and end date range. Commands from the view change these
 * filter properties. Refresh reloads the list on a background task and keeps IsLoading true for at
 * least 500 ms. RefreshData replaces DiagnosticInfos on the UI thread, SortingAndFiltering then
 * applies the date range and ordering, and IsDataListEmpty follows the final count. Choosing an
 * entry opens a modal detail dialog.
 */
using PrinoTo.Models;
using PrinoTo.Configuration;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("DiagnosticInfoViewModel")]
    public class DiagnosticInfoViewModel : MasterStyle.WindowViewModelBase
    {
        bool _IsShowSearchPanel;
        bool _IsLoading;
        bool _IsDataListEmpty;
        ObservableCollection<DiagnosticInfoVM> _DiagnosticInfos;
        ObservableCollection<DiagnosticModule> _ModuleType;
        /// <summary>
        /// Index into ModuleType, where 0 means no module filter in RefreshData.
        /// ModuleTypeSelectChange and RefreshData index ModuleType with it directly, so it must
        /// stay within that list's range.
        /// </summary>
        int _ModuleTypeSelectIndex;

        bool _IsShowSecondType;

        ObservableCollection<DiagnosticModuleParameters> _ModuleParameterType;
        int _ModuleParameterSelectIndex;

        /// <summary>
        /// default(DateTime) means no lower bound, and SortingAndFiltering skips the comparison in
        /// that case; the same holds for _DueEndDate as the upper bound.
        /// </summary>
        DateTime _DueStartDate;
        DateTime _DueEndDate;

        /// <summary>
        /// 是否展开搜索面板
        /// </summary>
        public IDelegateCommand SearchPanelShowToogleCommand { get; private set; }

        /// <summary>
        /// 信息类型选择改变命令
        /// </summary>
        public IDelegateCommand ModuleTypeSelectChangeCommand { get; private set; }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 开始搜索命令
        /// </summary>
        public IDelegateCommand StartSearchCommand { get; private set; }

        /// <summary>
        /// 重置命令
        /// </summary>
        public IDelegateCommand ResetSearchCommand { get; private set; }

        /// <summary>
        /// 开始日期命令
        /// </summary>
        public IDelegateCommand ValidityTimeFromCommand { get; private set; }

        /// <summary>
        /// 结束日期命令
        /// </summary>
        public IDelegateCommand ValidityTimeToCommand { get; private set; }

        /// <summary>
        /// 查看详情命令
        /// </summary>
        public IDelegateCommand ShowDetailCommand { get; private set; }


        /// <summary>
        /// 是否显示搜索面板
        /// </summary>
        public bool IsShowSearchPanel
        {
            get => _IsShowSearchPanel;
            set => SetPropertyValue(ref _IsShowSearchPanel, value, () => IsShowSearchPanel);
        }


        /// <summary>
        /// 正在读取数据
        /// </summary>
        public bool IsLoading
        {
            get => _IsLoading;
            set => SetPropertyValue(ref _IsLoading, value, () => IsLoading);
        }

        /// <summary>
        /// 获取数据列表是否为空
        /// </summary>
        public bool IsDataListEmpty
        {
            get => _IsDataListEmpty;
            set => SetPropertyValue(ref _IsDataListEmpty, value, () => IsDataListEmpty);

        }



        /// <summary>
        /// 诊断信息列表
        /// </summary>
        public ObservableCollection<DiagnosticInfoVM> DiagnosticInfos
        {
            get => _DiagnosticInfos;
            set => SetPropertyValue(ref _DiagnosticInfos, value, () => DiagnosticInfos);
        }

        /// <summary>
        /// 信息类型
        /// </summary>
        public ObservableCollection<DiagnosticModule> ModuleType
        {
            get => _ModuleType;
            set => SetPropertyValue(ref _ModuleType, value, () => ModuleType);
        }

        /// <summary>
        /// 信息类型选择项
        /// </summary>
        public int ModuleTypeSelectIndex
        {
            get => _ModuleTypeSelectIndex;
            set => SetPropertyValue(ref _ModuleTypeSelectIndex, value, () => ModuleTypeSelectIndex);
        }

        /// <summary>
        /// 是否显示数据类型
        /// </summary>
        public bool IsShowSecondType
        {
            get => _IsShowSecondType;
            set => SetPropertyValue(ref _IsShowSecondType, value, () => IsShowSecondType);
        }

        /// <summary>
        /// 二级错误类型
        /// </summary>
        public ObservableCollection<DiagnosticModuleParameters> ModuleParameterType
        {
            get => _ModuleParameterType;
            set => SetPropertyValue(ref _ModuleParameterType, value, () => ModuleParameterType);
        }

        /// <summary>
        ///二级错误类型选择项
        /// </summary>
        public int ModuleParameterSelectIndex
        {
            get => _ModuleParameterSelectIndex;
            set => SetPropertyValue(ref _ModuleParameterSelectIndex, value, () => ModuleParameterSelectIndex);
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime DueStartDate
        {
            get => _DueStartDate;
            set => SetPropertyValue(ref _DueStartDate, value, () => DueStartDate);
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime DueEndDate
        {
            get => _DueEndDate;
            set => SetPropertyValue(ref _DueEndDate, value, () => DueEndDate);
        }
        /// <summary>
        /// Commands are wired and ModuleType is filled before Refresh runs, because RefreshData
        /// reads ModuleType whenever the selected index is not 0. The list therefore starts loading
        /// as soon as the view model is built.
        /// </summary>
        public DiagnosticInfoViewModel()
        {
            SearchPanelShowToogleCommand = new DelegateCommand(SearchPanelShowToogle);
            ModuleTypeSelectChangeCommand = new DelegateCommand<SelectionChangedEventArgs>(ModuleTypeSelectChange);
            RefreshCommand = new DelegateCommand(Refresh);
            StartSearchCommand = new DelegateCommand(StartSearch);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            ValidityTimeFromCommand = new DelegateCommand(ValidityTimeFrom);
            ValidityTimeToCommand = new DelegateCommand(ValidityTimeTo);
            ShowDetailCommand = new DelegateCommand<DiagnosticInfoVM>(ShowDetail);
            ModuleType = new ObservableCollection<DiagnosticModule>(DiagnosticModule.GetTypeList());
            Refresh();
        }

        /// <summary>
        /// obj is not read, so this serves both as the command handler and as a plain call.
        /// RefreshData runs off the UI thread, and IsLoading is cleared through DispatcherInvoke
        /// for that reason.
        /// </summary>
        private void Refresh(object obj = null)
        {
            IsLoading = true;
            _ = Task.Run(async () =>
            {
                RefreshData();
                await Task.Delay(500);
                DispatcherInvoke(() =>
                {
                    IsLoading = false;
                });
            });
        }
        /// <summary>
        /// Returns every filter to its start state and reloads. Both indices go back to 0 (all
        /// modules, no parameter), both dates go back to default so no date bound applies, and the
        /// second-level selector is hidden.
        /// </summary>
        private void ResetSearch(object obj)
        {
            ModuleType = new ObservableCollection<DiagnosticModule>(DiagnosticModule.GetTypeList());
            ModuleParameterSelectIndex = 0;
            ModuleTypeSelectIndex = 0;
            DueStartDate = default;
            DueEndDate = default;
            IsShowSecondType = false;
            Refresh();
        }

        /// <summary>
        /// Collapses the panel and reloads with the current filters. Dates picked through the date
        /// commands only take effect here or on another refresh.
        /// </summary>
        private void StartSearch(object obj)
        {
            IsShowSearchPanel = false;
            Refresh();

        }


        /// <summary>
        /// The event args are not read; the current ModuleTypeSelectIndex is used, so the binding
        /// must have updated it before the command fires. Board modules reset the parameter index
        /// to 0 before replacing the list, so the new list starts on its first entry. Other ids
        /// leave the second-level selector as it was.
        /// </summary>
        private void ModuleTypeSelectChange(SelectionChangedEventArgs obj)
        {
            DiagnosticModule selectItem = ModuleType[ModuleTypeSelectIndex];
            switch (selectItem.Id)
            {
                case DiagnosticModule.ALLMODULE:
                    IsShowSecondType = false;
                    break;
                case DiagnosticModule.SYSTEMBOARD:      //SBC
                    IsShowSecondType = true;
                    ModuleParameterSelectIndex = 0;
                    ModuleParameterType = new ObservableCollection<DiagnosticModuleParameters>(DiagnosticModuleParameters.GetSystemBoardList());
                    break;
                case DiagnosticModule.IPCBOARD:         //IPC
                    IsShowSecondType = true;
                    ModuleParameterSelectIndex = 0;
                    ModuleParameterType = new ObservableCollection<DiagnosticModuleParameters>(DiagnosticModuleParameters.GetIPCBoardList());
                    break;
                default:
                    break;
            }
        }

        public void SearchPanelShowToogle() => IsShowSearchPanel = !IsShowSearchPanel;

        /// <summary>
        /// CumulativeIsEmpty is computed once, from the entry's CumulativeValue count, when the
        /// dialog opens. ShowDialog opens the detail window by its registered name.
        /// </summary>
        private void ShowDetail(DiagnosticInfoVM info)
        {
            var detail = new DiagnosticInfoDetailViewModel(new XFileInfo()) { DiagnosticInfo = info, CumulativeIsEmpty = info.CumulativeValue.Count == 0 };
            _uiVisualizer.ShowDialog("DiagnosticInfoDetailWindow", detail);
        }


        /// <summary>
        /// A module index of 0 adds no parameters. For a board module, the selected module adds an
        /// ErrorModule value, and a non-zero parameter index adds the selected entry of
        /// ModuleParameterType, as loaded by ModuleTypeSelectChange, as ErrorType.
        /// </summary>
        public void RefreshData()
        {
            List<QueryParameter> queryParameters = new List<QueryParameter>();
            if (ModuleTypeSelectIndex != 0)
            {
                DiagnosticModule diagnosticModule = ModuleType[ModuleTypeSelectIndex];
                switch (diagnosticModule.Id)
                {
                    case DiagnosticModule.SYSTEMBOARD:   // SBC

                        queryParameters.Add(new QueryParameter("ErrorModule", DiagnosticModule.SystemBoard));
                        break;
                    case DiagnosticModule.IPCBOARD:   // IPC

                        queryParameters.Add(new QueryParameter("ErrorModule", DiagnosticModule.IPCBoard));
                        break;
                }

                if (ModuleParameterSelectIndex != 0)
                {
                    DiagnosticModuleParameters diagnosticModuleParameters = ModuleParameterType[ModuleParameterSelectIndex];
                    queryParameters.Add(new QueryParameter("ErrorType", diagnosticModuleParameters));
                }
            }     
            List<DiagnosticInfoVM> infoLs = new List<DiagnosticInfoVM>();
            infoLs?.ForEach(x => x.IconPath = FileIcon.GetPathByKey("DiagnosticInfo"));
            // The collection is replaced on the UI thread because Refresh calls this from a
            // background task. Filtering and the empty flag run after the replacement so they see
            // the new data.
            DispatcherInvoke(() =>
            {
                DiagnosticInfos = new ObservableCollection<DiagnosticInfoVM>(infoLs);             
                SortingAndFiltering();
                IsDataListEmpty = DiagnosticInfos.Count <= 0;
            });
        }
        /// <summary>
        /// Each step builds a new collection and reassigns DiagnosticInfos, so bound views receive
        /// a property change. Both bounds are inclusive, and DueEndDate is compared including its
        /// time of day, so an end bound at midnight excludes later entries on that day.
        /// </summary>
        public void SortingAndFiltering()
        {
            if (DueStartDate != default)
            {
                DiagnosticInfos = new ObservableCollection<DiagnosticInfoVM>(DiagnosticInfos.Where(
                     p => p.CreateDate >= DueStartDate).ToList());
            }
            if (DueEndDate != default)
            {
                DiagnosticInfos = new ObservableCollection<DiagnosticInfoVM>(DiagnosticInfos.Where(
                     p => p.CreateDate <= DueEndDate).ToList());
            }
            // Ordered by IsNormal ascending, then newest first: two entries with the same IsNormal
            // created at 09:00 and 11:00 come out as 11:00, then 09:00.
            var result = DiagnosticInfos.OrderBy(p => p.IsNormal).ThenByDescending(p => p.CreateDate).ToList();
            DiagnosticInfos = new ObservableCollection<DiagnosticInfoVM>(result);
        }

        /// <summary>
        /// The dialog opens on the current end date, and only a result equal to the bool true
        /// stores the pick; any other result keeps the old value.
        /// </summary>
        private async void ValidityTimeTo(object obj)
        {
            DatePickerDialogViewModel viewModel = new DatePickerDialogViewModel(DueEndDate);

            if (await ShowMaterialDialog(viewModel) is bool confirmed && confirmed)
            {
                DueEndDate = (DateTime)viewModel.SelectDate;
            }
        }
        /// <summary>
        /// Same flow as ValidityTimeTo, applied to the start date.
        /// </summary>
        private async void ValidityTimeFrom(object obj)
        {
            DatePickerDialogViewModel viewModel = new DatePickerDialogViewModel(DueStartDate);

            if (await ShowMaterialDialog(viewModel) is bool confirmed && confirmed)
            {
                DueStartDate = (DateTime)viewModel.SelectDate;
            }
        }
    }
}
