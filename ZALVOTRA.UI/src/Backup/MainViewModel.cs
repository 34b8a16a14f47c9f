using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Linq.Expressions;

using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Windows.Mvvm;
using PrinoTo.Util;
using PrinoTo.Framework.AppServices;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Utils;
using PrinoTo.IconPacks;

using Selbera.Log;

using NngModelDefine = NngInteractiveFramework.NngModelDefine;

using ZALVOTRA.Common;
using ZALVOTRA.Models;
using ZALVOTRA.Helper;
using ZALVOTRA.NngCommModel;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.Parameters;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.ZALVOTRAException;
using ZALVOTRA.ViewModels;
using ZALVOTRA.Views;
using ZALVOTRA.MasterStyle;


namespace ZALVOTRA.Backup
{
    /// <summary>
    /// View model of the main window. It overrides SystemSettings, AppSettings and ControlCenter
    /// from WindowViewModelBase and uses that base's _uiVisualizer and DispatcherInvoke to show
    /// dialogs and reach the UI thread.
    /// </summary>
    public class MainViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Every command is bound to a private handler that takes a slot number 1 to 5, a range
        /// selection or a channel string. BuildConnectionAndWorking is called last and returns at
        /// once, because all its work runs on a thread-pool task, so building the view model never
        /// waits for the connection.
        /// </summary>
        public MainViewModel() : base()
        {
            ControlModelCommand = new DelegateCommand<int>(EditControlModel);
            ModuleSettingCommand = new DelegateCommand<int>(ModuleSetting);
            ZeroClearingCommand = new DelegateCommand<int>(ZeroClearing);
            AddExtendInfoCommand = new DelegateCommand<int>(AddExtendInfo);
            SelectUnitCommand = new DelegateCommand<int>(SelectUnit);
            SwitchRangeCommand = new DelegateCommand<ModuleRangeInfo>(SwitchRange);
            ShowChannelCommand = new DelegateCommand<string>(ShowChannel);

            BuildConnectionAndWorking();
        }

        /// <summary>
        /// Modules currently shown, in slot order. Index i holds the module whose ModuleId is i +
        /// 1, and that module is also assigned to the ModuleInfo(i + 1) property. Entries are added
        /// only while fewer than five are listed, and removals are followed by a renumbering loop.
        /// </summary>
        private List<ModuleInfo> _ModuleInfoList = new List<ModuleInfo>();
        /// <summary>
        /// Id of the module hidden from channel CH1 by ShowChannel or RefreshChannelShow. The empty
        /// string means nothing is hidden on that channel. Re-showing the channel fetches the
        /// module by this Id and then resets it to empty. ModuleOnOrOff compares the Id of a module
        /// that went offline against these five fields. The fields for CH2 to CH5 below work the
        /// same way.
        /// </summary>
        private string _ModuleIdCh1 = string.Empty;
        private string _ModuleIdCh2 = string.Empty;
        private string _ModuleIdCh3 = string.Empty;
        private string _ModuleIdCh4 = string.Empty;
        private string _ModuleIdCh5 = string.Empty;


        /// <summary>
        /// True while a lock window is meant to be open. Together with a non-null lockscreenVM, it
        /// stops the startup path, ControlCenter and ScreenLockChange from opening a second lock
        /// window.
        /// </summary>
        private bool _IsLockScreen = false;
        public bool IsLockScreen
        {
            get => _IsLockScreen;
            set { SetPropertyValue(ref _IsLockScreen, value, () => IsLockScreen); }
        }

        /// <summary>
        /// View model of the lock window that is open, if any. It is created just before the window
        /// is shown. It is reset to null when the dialog returns true or when ScreenLockChange asks
        /// it to close.
        /// </summary>
        private LockScreenViewModel lockscreenVM = null;

        /// <summary>
        /// Command commands related to editing the control center control
        /// </summary>
        public DelegateCommand<int> ControlModelCommand { get; set; }

        /// <summary>
        /// Command commands related to editing module settings
        /// </summary>
        public DelegateCommand<int> ModuleSettingCommand { get; set; }

        /// <summary>
        /// Command commands related to editing zero clearing
        /// </summary>
        public DelegateCommand<int> ZeroClearingCommand { get; set; }

        /// <summary>
        /// Command commands related to editing AddExtendInfo
        /// </summary>
        public DelegateCommand<int> AddExtendInfoCommand { get; set; }

        /// <summary>
        /// Command commands related to edit the select unit dropdown list.
        /// </summary>
        public DelegateCommand<int> SelectUnitCommand { get; set; }

        /// <summary>
        /// Command commands related to edit the select range dropdown list.
        /// </summary>
        public DelegateCommand<ModuleRangeInfo> SwitchRangeCommand { get; set; }

        /// <summary>
        /// The parameter is the channel number as a string, "1" to "5". See ShowChannel for how one
        /// press hides or restores that channel.
        /// </summary>
        public DelegateCommand<string> ShowChannelCommand { get; set; }

        /// <summary>
        /// The startup task sets this to false once the service reports system initialization, just
        /// before it checks for a startup lock screen.
        /// </summary>
        private bool _IsTopmost = false;
        /// <summary>
        /// If set Topmost.
        /// </summary>
        public bool IsTopmost
        {
            get { return _IsTopmost; }
            set { SetPropertyValue(ref _IsTopmost, value, () => IsTopmost); }
        }

        /// <summary>
        /// Number of visible module slots the view lays out, from 0 to 5. The value -1 is stored
        /// when every channel that has a module is hidden, and ShowChannel and ModuleOnOrOff turn
        /// -1 back into the real list count before they add or subtract. It starts at 1 so the
        /// single demo slot shows before any connection.
        /// </summary>
        private int _CurrentModuleCount = 1;
        /// <summary>
        /// Module quantity, used as the criterion for the layout of the view.
        /// </summary>
        public int CurrentModuleCount
        {
            get { return _CurrentModuleCount; }
            set { SetPropertyValue(ref _CurrentModuleCount, value, () => CurrentModuleCount); }
        }

        /// <summary>
        /// Slots 1 to 5 that the view binds to. Each starts as an empty ModuleInfo until
        /// RefreshParamInfo or a module refresh assigns it. After a removal, the slot just past the
        /// new count keeps its old object, and only CurrentModuleCount limits how many slots are
        /// shown.
        /// </summary>
        private ModuleInfo _ModuleInfo1 = new ModuleInfo();
        /// <summary>
        /// ModuleInfo1
        /// </summary>
        public ModuleInfo ModuleInfo1
        {
            get { return _ModuleInfo1; }
            set { SetPropertyValue(ref _ModuleInfo1, value, () => ModuleInfo1); }
        }

        private ModuleInfo _ModuleInfo2 = new ModuleInfo();
        /// <summary>
        /// ModuleInfo2
        /// </summary>
        public ModuleInfo ModuleInfo2
        {
            get { return _ModuleInfo2; }
            set { SetPropertyValue(ref _ModuleInfo2, value, () => ModuleInfo2); }
        }

        private ModuleInfo _ModuleInfo3 = new ModuleInfo();
        /// <summary>
        /// ModuleInfo3
        /// </summary>
        public ModuleInfo ModuleInfo3
        {
            get { return _ModuleInfo3; }
            set { SetPropertyValue(ref _ModuleInfo3, value, () => ModuleInfo3); }
        }

        private ModuleInfo _ModuleInfo4 = new ModuleInfo();
        /// <summary>
        /// ModuleInfo4
        /// </summary>
        public ModuleInfo ModuleInfo4
        {
            get { return _ModuleInfo4; }
            set { SetPropertyValue(ref _ModuleInfo4, value, () => ModuleInfo4); }
        }

        private ModuleInfo _ModuleInfo5 = new ModuleInfo();
        /// <summary>
        /// ModuleInfo5
        /// </summary>
        public ModuleInfo ModuleInfo5
        {
            get { return _ModuleInfo5; }
            set { SetPropertyValue(ref _ModuleInfo5, value, () => ModuleInfo5); }
        }

        /// <summary>
        /// Marks of the shown modules, one per slot, in slot order. Most paths clear it on the UI
        /// thread before the RefreshModuleInfo overloads add marks back, so a change made outside
        /// DispatcherInvoke would race with those calls.
        /// </summary>
        private ObservableCollection<MeasureMark> _MeasureMarkList = new ObservableCollection<MeasureMark>();
        public ObservableCollection<MeasureMark> MeasureMarkList
        {
            get { return _MeasureMarkList; }
            set { SetPropertyValue(ref _MeasureMarkList, value, () => MeasureMarkList); }
        }

        /// <summary>
        /// Set to true when a module on CH1 is placed by a RefreshModuleInfo overload, and set to
        /// false when the list is rebuilt or that module goes offline. Hiding a channel leaves it
        /// true, so "enabled but not shown" is what the -1 layout test looks for.
        /// </summary>
        private bool _IsEnableCH1 = false;
        public bool IsEnableCH1
        {
            get { return _IsEnableCH1; }
            set { SetPropertyValue(ref _IsEnableCH1, value, () => IsEnableCH1); }
        }

        /// <summary>
        /// True when the module on CH1 is a pressure module, false for temperature or humidity. It
        /// is set along with IsEnableCH1 and is not reset when the channel is cleared.
        /// </summary>
        private bool _CH1IsP = true;
        public bool CH1IsP
        {
            get { return _CH1IsP; }
            set { SetPropertyValue(ref _CH1IsP, value, () => CH1IsP); }
        }

        private bool _IsEnableCH2 = false;
        public bool IsEnableCH2
        {
            get { return _IsEnableCH2; }
            set { SetPropertyValue(ref _IsEnableCH2, value, () => IsEnableCH2); }
        }

        private bool _CH2IsP = true;
        public bool CH2IsP
        {
            get { return _CH2IsP; }
            set { SetPropertyValue(ref _CH2IsP, value, () => CH2IsP); }
        }

        private bool _IsEnableCH3 = false;
        public bool IsEnableCH3
        {
            get { return _IsEnableCH3; }
            set { SetPropertyValue(ref _IsEnableCH3, value, () => IsEnableCH3); }
        }

        private bool _CH3IsP = true;
        public bool CH3IsP
        {
            get { return _CH3IsP; }
            set { SetPropertyValue(ref _CH3IsP, value, () => CH3IsP); }
        }

        private bool _IsEnableCH4 = false;
        public bool IsEnableCH4
        {
            get { return _IsEnableCH4; }
            set { SetPropertyValue(ref _IsEnableCH4, value, () => IsEnableCH4); }
        }

        private bool _CH4IsP = true;
        public bool CH4IsP
        {
            get { return _CH4IsP; }
            set { SetPropertyValue(ref _CH4IsP, value, () => CH4IsP); }
        }

        private bool _IsEnableCH5 = false;
        public bool IsEnableCH5
        {
            get { return _IsEnableCH5; }
            set { SetPropertyValue(ref _IsEnableCH5, value, () => IsEnableCH5); }
        }

        private bool _CH5IsP = true;
        public bool CH5IsP
        {
            get { return _CH5IsP; }
            set { SetPropertyValue(ref _CH5IsP, value, () => CH5IsP); }
        }

        /// <summary>
        /// The user's choice to show channel CH1, toggled by ShowChannel. False means the module on
        /// that channel is kept aside with its Id in _ModuleIdCh1, and live data for it is ignored
        /// by the unknown-module lookup.
        /// </summary>
        private bool _IsShowCH1 = true;
        public bool IsShowCH1
        {
            get { return _IsShowCH1; }
            set { SetPropertyValue(ref _IsShowCH1, value, () => IsShowCH1); }
        }

        private bool _IsShowCH2 = true;
        public bool IsShowCH2
        {
            get { return _IsShowCH2; }
            set { SetPropertyValue(ref _IsShowCH2, value, () => IsShowCH2); }
        }

        private bool _IsShowCH3 = true;
        public bool IsShowCH3
        {
            get { return _IsShowCH3; }
            set { SetPropertyValue(ref _IsShowCH3, value, () => IsShowCH3); }
        }

        private bool _IsShowCH4 = true;
        public bool IsShowCH4
        {
            get { return _IsShowCH4; }
            set { SetPropertyValue(ref _IsShowCH4, value, () => IsShowCH4); }
        }

        private bool _IsShowCH5 = true;
        public bool IsShowCH5
        {
            get { return _IsShowCH5; }
            set { SetPropertyValue(ref _IsShowCH5, value, () => IsShowCH5); }
        }

        /// <summary>
        /// 建立通訊連線並開始工作
        /// </summary>
        private void BuildConnectionAndWorking()
        {
            // All of this runs on a pool thread. Collections bound to the view are changed only
            // inside DispatcherInvoke, but properties such as IsTopmost and IsLockScreen are set
            // directly from this thread.
            Task.Run(() =>
            {
                // With no connection yet, five sample modules fill the slots, and only slot 1's
                // mark is listed, which matches the initial CurrentModuleCount of 1.
                if (!Nng.NngClient.Entity.IsInitialize)
                {
                    DispatcherInvoke(() =>
                    {
                        RefreshParamInfo();
                        MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                    });
                }

                // Each pass tries one step. An uninitialised client calls InitNng and waits 500
                // ms. A failed list request restores the demo layout and waits 1 s. Modules that
                // load before the system is initialised are reloaded every second. The loop leaves
                // only through the break at the end, after the one-time setup.
                while (true)
                {
                    if (!Nng.NngClient.Entity.IsInitialize)
                    {
                        Nng.NngClient.Entity.InitNng();
                    }
                    else
                    {
                        // A request/reply call. The reply is read as NngModuleInfos and may come
                        // back null, which the next check treats as a failure.
                        NngModuleInfos moduleInfoList = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoList).GetNngModel<NngModuleInfos>();

                        if (moduleInfoList == null || !moduleInfoList.IsOK)
                        {
                            DispatcherInvoke(() =>
                            {
                                // The list is cleared before RefreshParamInfo, so after a failed
                                // request it holds just slot 1's sample mark, not a mix of live
                                // and sample marks.
                                MeasureMarkList.Clear();
                                RefreshParamInfo();
                                MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            });

                            Thread.Sleep(1000);
                            continue;
                        }

                        DispatcherInvoke(() =>
                        {
                            MeasureMarkList.Clear();

                            // The list must be emptied first, because
                            // RefreshModuleInfo(NngModuleInfo) inserts into whatever is already
                            // listed in channel-name order. Without the clear, each one-second
                            // retry would append the same modules again.
                            _ModuleInfoList.Clear();
                            // At most five modules are taken. For example, seven reported modules
                            // give count 5, and only Infos[0] to Infos[4] are placed, sorted by
                            // channel name.
                            int count = moduleInfoList.Infos.Count > 5 ? 5 : moduleInfoList.Infos.Count;
                            for (int i = 0; i < count; i++)
                            {
                                RefreshModuleInfo(moduleInfoList.Infos[i]);
                            }

                            CurrentModuleCount = count;
                        });

                        // Until the service reports initialization, the whole module rebuild above
                        // is repeated every second, and live data has not started.
                        if (!Nng.NngClient.Entity.GetSystemInitialization()) 
                        {
                            Thread.Sleep(1000);
                            continue;
                        }

                        // GetLiveData starts its own endless task and returns immediately, so the
                        // remaining setup continues on this thread.
                        GetLiveData();

                        IsTopmost = false;

                        // If the shared definition says the screen is locked and no lock window is
                        // up, the view model is created here, and the modal window is shown
                        // through the dispatcher so it blocks the UI thread rather than this task.
                        if (NngModelDefine.Entity.IsScreenLock && !IsLockScreen && lockscreenVM == null)
                        {
                            IsLockScreen = NngModelDefine.Entity.IsScreenLock;
                            lockscreenVM = new LockScreenViewModel();
                            DispatcherInvoke(() =>
                            {
                                ShowLockScreenOnStartup();
                            });
                        }

                        // These subscriptions run once, because the loop breaks right after them.
                        // ScreenLockChange then follows later lock changes from the shared
                        // definition.
                        NngModelDefine.Entity.ScreenLockChange += ScreenLockChange;

                        NngModelDefine.Entity.SystemLanguageChange += ZALVOTRA.Helper.LanguageHelper.SystemLanguageChange;

                        // Sends false for the system beep status once setup is complete. The reply
                        // is not read.
                        NngBoolModel boolModel = new NngBoolModel();
                        boolModel.boolValue = false;
                        Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.StartStopSysBeepStatus, boolModel);
                        break;
                    }

                    // Reached only when the client is still uninitialised, because every other
                    // branch either continues with its own sleep or breaks.
                    Thread.Sleep(500);
                }
            });
        }

        /// <summary>
        /// Static, so it is shared by every MainViewModel instance. ShowChannel holds it for the
        /// whole toggle, and AnalysisLiveData holds it while it looks up an unknown module, so the
        /// two never change list membership at the same time.
        /// </summary>
        private static object lockShow = new object();

        #region Live Data

        /// <summary>
        /// Get measurement data cycle
        /// </summary>
        private void GetLiveData()
        {
            // An endless receive loop on its own task, with no exit condition. SubRecv waits for
            // the next published message, which is then handed to SubDoWork.
            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        NngPubSubCommMsg commMsg = Nng.NngClient.Entity.SubRecv();

                        SubDoWork(commMsg);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from receiving or handling is logged as text, then the
                        // loop pauses 500 ms and continues, so a failure in one message or a
                        // dropped subscription does not end the loop.
                        LogHelper.Trace(ex.ToString());

                        Thread.Sleep(500);
                        continue;
                    }
                }
            });
        }

        private void SubDoWork(NngPubSubCommMsg commMsg)
        {
            Topic topic = commMsg.GetTopic();
            switch (topic)
            {
            }
        }

        /// <summary>
        /// Applies one module's online or offline report to the slot list. Online: a listed module
        /// with the same Id on another channel is removed first, then the module is inserted, or it
        /// replaces the entry already on its channel. Offline: the entry on that channel is removed
        /// and the remaining slots are renumbered. If no entry is on that channel, the Id is
        /// matched against the hidden-channel Ids instead.
        /// </summary>
        private void ModuleOnOrOff(NngModuleInfo moduleInfo)
        {
            if (moduleInfo.IsOnline)
            {
                // -1 means every channel that has a module is hidden, and the list is empty at
                // that point. It is turned back into the list count, 0, so the ++ or -- below
                // starts from a real number.
                if (CurrentModuleCount == -1)
                    CurrentModuleCount = this._ModuleInfoList.Count;

                // Finds a listed module with this Id that sits on a different channel, meaning the
                // same module is now reported under another channel name.
                ModuleInfo existModule = this._ModuleInfoList.Find(m => m != null && m.Id == moduleInfo.Id && m.ChannelName != moduleInfo.Name);

                if (existModule != null)
                {
                    DispatcherInvoke(() =>
                    {
                        MeasureMarkList.Clear();
                    });

                    // All flags are cleared first because the renumbering loop below sets
                    // IsEnableCHn to true again only for the channels still listed.
                    IsEnableCH1 = false;
                    IsEnableCH2 = false;
                    IsEnableCH3 = false;
                    IsEnableCH4 = false;
                    IsEnableCH5 = false;

                    // The remaining modules move up: with [CH1, CH2, CH3], removing CH2 places CH1
                    // in slot 1 and CH3 in slot 2, and their marks are added again in that order.
                    this._ModuleInfoList.Remove(existModule);
                    for (int i = 0; i < this._ModuleInfoList.Count; i++)
                    {
                        RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                    }
                    this.CurrentModuleCount--;
                }

                // Looks up the reported channel by name alone, after any moved entry has been
                // removed.
                ModuleInfo existModule1 = this._ModuleInfoList.Find(m => m != null && m.ChannelName == moduleInfo.Name);
                // A new channel is inserted only while fewer than five are listed. A sixth online
                // module is logged nowhere and not shown.
                if (existModule1 == null && this._ModuleInfoList.Count < 5)
                {
                    LogHelper.Info("online -- channelName: " + moduleInfo.Name + ", time: " + DateTime.Now.ToString("HH:mm:ss.fff"));

                    RefreshModuleInfo(moduleInfo);
                    CurrentModuleCount++;
                }
                else if (existModule1 != null)
                {
                    // Same channel already listed: the old entry is dropped and a new ModuleInfo
                    // is built from the report and inserted by channel order, so
                    // CurrentModuleCount stays the same.
                    this._ModuleInfoList.Remove(existModule1);
                    RefreshModuleInfo(moduleInfo);
                }
            }
            else
            {
                // Offline reports are matched by channel name only, not by Id.
                ModuleInfo existModule = this._ModuleInfoList.Find(m => m != null && m.ChannelName == moduleInfo.Name);

                if (existModule != null)
                {
                    LogHelper.Info("outline -- channelName: " + existModule.ChannelName + ", time: " + DateTime.Now.ToString("HH:mm:ss.fff"));

                    DispatcherInvoke(() =>
                    {
                        // If the module leaving was the system atmospheric-pressure reference, a
                        // modal tip is shown on the UI thread before the marks are cleared.
                        if (existModule.AsSystemATM)
                        {
                            InformationDialog dialog = new InformationDialog(LanguageHelper.LanguageResource["Tip"].ToString(), LanguageHelper.LanguageResource["AtmosphericPressureModuleOffline"].ToString(), false);
                            dialog.ShowDialog();
                        }

                        MeasureMarkList.Clear();
                    });

                    // Only the leaving channel's flag is cleared here. The others are set again by
                    // the renumbering loop below.
                    switch (existModule.ChannelName)
                    {
                        case "CH1":
                            IsEnableCH1 = false;
                            break;
                        case "CH2":
                            IsEnableCH2 = false;
                            break;
                        case "CH3":
                            IsEnableCH3 = false;
                            break;
                        case "CH4":
                            IsEnableCH4 = false;
                            break;
                        case "CH5":
                            IsEnableCH5 = false;
                            break;
                    }

                    this._ModuleInfoList.Remove(existModule);
                    for (int i = 0; i < this._ModuleInfoList.Count; i++)
                    {
                        RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                    }

                    // One fewer slot to lay out. The next test may override this with -1.
                    this.CurrentModuleCount--;

                    // Each bracket reduces to "channel CHn is not both enabled and shown". For
                    // example, CH1 enabled but hidden and CH2 to CH5 disabled makes every bracket
                    // true, so CurrentModuleCount becomes -1.
                    if ((this.IsEnableCH1 && this.IsShowCH1 == false || !this.IsEnableCH1) && (this.IsEnableCH2 && this.IsShowCH2 == false || !this.IsEnableCH2) && (this.IsEnableCH3 && this.IsShowCH3 == false || !this.IsEnableCH3) && (this.IsEnableCH4 && this.IsShowCH4 == false || !this.IsEnableCH4) && (this.IsEnableCH5 && this.IsShowCH5 == false || !this.IsEnableCH5))
                    {
                        CurrentModuleCount = -1;
                    }
                    else if (!this.IsEnableCH1 && !this.IsEnableCH2 && !this.IsEnableCH3 && !this.IsEnableCH4 && !this.IsEnableCH5)
                    {
                        CurrentModuleCount = 0;
                    }
                }
                else
                {
                    // The offline module is not listed. If its Id is the one kept for a hidden
                    // channel, that channel is marked as shown again but disabled. Only the first
                    // matching channel is changed, and the kept Id is not cleared here.
                    if (string.Equals(_ModuleIdCh1, moduleInfo.Id))
                    {
                        IsShowCH1 = true;
                        IsEnableCH1 = false;
                    }
                    else if (string.Equals(_ModuleIdCh2, moduleInfo.Id))
                    {
                        IsShowCH2 = true;
                        IsEnableCH2 = false;
                    }
                    else if (string.Equals(_ModuleIdCh3, moduleInfo.Id))
                    {
                        IsShowCH3 = true;
                        IsEnableCH3 = false;
                    }
                    else if (string.Equals(_ModuleIdCh4, moduleInfo.Id))
                    {
                        IsShowCH4 = true;
                        IsEnableCH4 = false;
                    }
                    else if (string.Equals(_ModuleIdCh5, moduleInfo.Id))
                    {
                        IsShowCH5 = true;
                        IsEnableCH5 = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one live reading to the listed module whose channel name and Id both match. It
        /// copies the reading, unit, range and pressure-type data, merges the extra info rows on
        /// the UI thread, and picks the value color. If no listed module matches, the module is
        /// fetched from the service and handed to ModuleOnOrOff.
        /// </summary>
        private void AnalysisLiveData(NngLiveData liveData)
        {
            var rd = LanguageHelper.LanguageResource;
            ModuleInfo module = this._ModuleInfoList.Find(o => o.ChannelName == liveData.Name && o.Id == liveData.Id);
            if (module != null)
            {
                module.MeasureValue = liveData.ValueText;
                module.MeasureUnit = liveData.UnitText;
                module.MeasureLimit = liveData.RangeText;
                module.PressureType = liveData.PType;
                module.EnableZero = liveData.EnableZero;
                module.UnitId = liveData.UnitID;
                module.AsSystemATM = liveData.AsSystemATM;
                module.EnableSetPType = liveData.EnableSetPType;

                // Any pressure type other than Absolute is labelled Gauge.
                module.PressureTypeText = liveData.PType == NngPressureType.Absolute ? rd["Absolute"] : rd["Gauge"];
                module.IsOpenPressureTypeDisplay = liveData.IsPressureTypeDisplayFullName;

                DispatcherInvoke(() =>
                {
                    // Builds the wanted rows from the incoming data: only checked entries, in
                    // arrival order, and at most four. For example, six checked entries keep the
                    // first four before sorting.
                    List<ExtendInfo> currentExtendInfoList = new List<ExtendInfo>();

                    for (int i = 0; i < liveData.NngExtendInfos.Count; i++)
                    {
                        if (!liveData.NngExtendInfos[i].IsCheck) continue;

                        string tg = "";
                        string n = "";
                        string fn = "";
                        int sortIndex = 0;

                        // Each kind gets a Tag used to match existing rows, a short Name with a
                        // colon and a FullName from the language resources. Any other kind keeps
                        // empty strings and sort index 0.
                        switch (liveData.NngExtendInfos[i].Tag)
                        {
                            // The rate label depends on the module's own measure type. For Local
                            // and LiquidLevel modules tg, n and fn stay empty, but the row is
                            // still added with sort index 4.
                            case ExtendInfoType.ChangeRate:
                                switch (module.MeasureType)
                                {
                                    case ModuleType.Local:
                                        break;
                                    case ModuleType.LiquidLevel:
                                        break;
                                    case ModuleType.Pressure:
                                        tg = "PressureChangeRate";
                                        n = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                        fn = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                        break;
                                    case ModuleType.Temperature:
                                        tg = "TemperatureChangeRate";
                                        n = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                        fn = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                        break;
                                    case ModuleType.Humidity:
                                        tg = "HumidityChangeRate";
                                        n = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                        fn = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                        break;
                                }
                                // Fixed display order: Max 1, Min 2, Avg 3, change rate 4, Peel 5,
                                // Temperature 6, Humidity 7. AddExtendInfoBySortIndex uses these
                                // numbers to place new rows, so they must stay consistent with
                                // ExtendInfoCompare.
                                sortIndex = 4;
                                break;

                            case ExtendInfoType.Min:
                                tg = "Min";
                                n = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Min"].ToString();
                                sortIndex = 2;
                                break;

                            case ExtendInfoType.Max:
                                tg = "Max";
                                n = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Max"].ToString();
                                sortIndex = 1;
                                break;

                            case ExtendInfoType.Avg:
                                tg = "Avg";
                                n = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Avg"].ToString();
                                sortIndex = 3;
                                break;

                            case ExtendInfoType.Peel:
                                tg = "Peel";
                                n = CombineMultiLanguage(new List<string>() { rd["Peel"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Peel"].ToString();
                                sortIndex = 5;
                                break;

                            case ExtendInfoType.Temperature:
                                tg = "Temperature";
                                n = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Temperature"].ToString();
                                sortIndex = 6;
                                break;

                            case ExtendInfoType.Humidity:
                                tg = "Humidity";
                                n = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() });
                                fn = rd["Humidity"].ToString();
                                sortIndex = 7;
                                break;
                        }

                        currentExtendInfoList.Add(new ExtendInfo()
                        {
                            Tag = tg,
                            Name = n,
                            FullName = fn,
                            Unit = liveData.NngExtendInfos[i].Unit,
                            Value = liveData.NngExtendInfos[i].Value,
                            IsChecked = liveData.NngExtendInfos[i].IsCheck,

                            SortIndex = sortIndex
                        });

                        // Stops scanning once four rows are kept, so later entries are ignored
                        // even if they would sort earlier.
                        if (currentExtendInfoList.Count == 4) break;
                    }

                    currentExtendInfoList.Sort(new ExtendInfoCompare());

                    // Existing rows are updated in place by Tag instead of replacing the
                    // collection, so the bound items stay the same objects. Example: local [Max,
                    // Min, Avg] and wanted [Min, Peel]: Avg and Max are removed, Min is updated,
                    // and Peel is inserted after Min.
                    if (module.ExtendInfoList != null)
                    {
                        // Walks backwards so removing index k does not shift the rows not yet
                        // visited.
                        for (int k = module.ExtendInfoList.Count - 1; k >= 0; k--)
                        {
                            bool isLocalExtendInfoInCurrent = false;

                            foreach (var currentEI in currentExtendInfoList)
                            {
                                if (module.ExtendInfoList[k].Tag == currentEI.Tag)
                                {
                                    module.ExtendInfoList[k].Name = currentEI.Name;
                                    module.ExtendInfoList[k].FullName = currentEI.FullName;
                                    module.ExtendInfoList[k].Unit = currentEI.Unit;
                                    module.ExtendInfoList[k].Value = currentEI.Value;
                                    module.ExtendInfoList[k].IsChecked = currentEI.IsChecked;
                                    module.ExtendInfoList[k].SortIndex = currentEI.SortIndex;
                                    // Every updated row is given a border. The step after the
                                    // merge turns the border off on whichever row ends up last.
                                    module.ExtendInfoList[k].IsShowBorder = true;

                                    isLocalExtendInfoInCurrent = true;
                                }
                            }

                            if (!isLocalExtendInfoInCurrent)
                            {
                                module.ExtendInfoList.Remove(module.ExtendInfoList[k]);
                            }
                        }

                        // Adds each wanted row whose Tag is not yet listed, placing it by sort
                        // index rather than at the end.
                        foreach (var currentEI in currentExtendInfoList)
                        {
                            bool isCurrentExtentInfoInLocal = false;

                            foreach (var item in module.ExtendInfoList)
                            {
                                if (item.Tag == currentEI.Tag)
                                {
                                    isCurrentExtentInfoInLocal = true;
                                }
                            }

                            if (!isCurrentExtentInfoInLocal)
                            {
                                AddExtendInfoBySortIndex(module, currentEI);
                            }
                        }
                    }
                    else
                    {
                        // First reading for this module: the sorted rows become the collection as
                        // they are.
                        module.ExtendInfoList = new ObservableCollection<ExtendInfo>(currentExtendInfoList);
                    }

                    // Only the last row loses its border, so rows moved by the merge never keep a
                    // stale "last" setting.
                    if (module.ExtendInfoList.Count > 0)
                        module.ExtendInfoList[module.ExtendInfoList.Count - 1].IsShowBorder = false;
                });

                // Shows the extra info area only when at least one row remains. A module with no
                // checked entries hides it.
                if (module.ExtendInfoList.Count > 0)
                {
                    module.IsShowExtendInfos = true;
                }
                else
                    module.IsShowExtendInfos = false;

                // Over-range takes priority over stability: an over-range reading gets the first
                // color even if it is also stable. Otherwise stable and unstable readings get the
                // other two colors.
                if (liveData.IsOverRange)
                {
                    module.MeasureValueColor = "#A30014";
                }
                else
                {
                    if (liveData.IsStabled)
                        module.MeasureValueColor = "#02803C";
                    else
                        module.MeasureValueColor = "#111111";
                }
            }
            else
            {
                // No listed module matches this reading. Under lockShow, a reading on a channel
                // the user has hidden is ignored, so a hidden module is not added back by its own
                // data.
                lock (lockShow)
                {
                    try
                    {
                        // && binds tighter than ||, so each pair reads "name is CHn and CHn is
                        // shown".
                        if (string.Equals(liveData.Name, "CH1") && IsShowCH1 || string.Equals(liveData.Name, "CH2") && IsShowCH2
                            || string.Equals(liveData.Name, "CH3") && IsShowCH3 || string.Equals(liveData.Name, "CH4") && IsShowCH4
                            || string.Equals(liveData.Name, "CH5") && IsShowCH5)
                        {
                            NngIdAndName model = new NngIdAndName();
                            model.Id = liveData.Id;
                            model.Name = liveData.Name;
                            // Asks the service for the module with this Id on this channel name. A
                            // null model does nothing, and any exception is swallowed, so a failed
                            // lookup only skips this reading.
                            NngCommMsg msg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleByIdAndSlot, model);

                            NngModuleInfo nngModuleInfo = msg.GetNngModel<NngModuleInfo>();
                            if (nngModuleInfo != null)
                            {
                                ModuleOnOrOff(nngModuleInfo);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the row before the first row whose SortIndex is greater than or equal to its
        /// own, or appends it if none is. Example: [Max 1, Avg 3] plus Min 2 stops at index 1 and
        /// gives [Max, Min, Avg]. An equal index goes in front of the existing row.
        /// </summary>
        private void AddExtendInfoBySortIndex(ModuleInfo module, ExtendInfo extendInfo)
        {
            int index = 0;

            // On an empty list the loop never runs, so the Insert below puts the row at index 0.
            for (int i = 0; i < module.ExtendInfoList.Count; i++)
            {
                if (module.ExtendInfoList[i].SortIndex >= extendInfo.SortIndex)
                {
                    index = i;
                    break;
                }

                if (i == module.ExtendInfoList.Count - 1)
                {
                    module.ExtendInfoList.Add(extendInfo);
                    return;
                }
            }

            module.ExtendInfoList.Insert(index, extendInfo);
        }
        #endregion

        #region Refresh ModuleInfo
        /// <summary>
        /// Reloads all modules under the instance monitor. It clears the marks, flags and list,
        /// places up to five reported modules in channel order, and then hides again every channel
        /// the user had hidden.
        /// </summary>
        private void RequestModulesInfo()
        {
            // Monitor is reentrant for the same thread, so the RefreshModuleInfo calls below,
            // which enter the same monitor, do not block.
            Monitor.Enter(this);

            NngCommMsg extendCommMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoList, new object());
            MethodName methodName = (MethodName)Enum.Parse(typeof(MethodName), extendCommMsg.MethodNameStr);
            // The serialize type is taken from the low four bits of Flag. For example, Flag 0x12
            // gives type value 2, and that type is used to decode Payload.
            SerializeType serializeType = (SerializeType)((byte)(extendCommMsg.Flag & 0x0F));

            NngModuleInfos nngModelInfos = CommonMethod.DeserializeByType<NngModuleInfos>(serializeType, extendCommMsg.Payload);

            DispatcherInvoke(() =>
            {
                MeasureMarkList.Clear();
            });

            // Flags are cleared so that only channels placed by the loop below end up enabled.
            IsEnableCH1 = false;
            IsEnableCH2 = false;
            IsEnableCH3 = false;
            IsEnableCH4 = false;
            IsEnableCH5 = false;

            _ModuleInfoList.Clear();
            // Same cap of five as the startup load.
            int mCount = nngModelInfos.Infos.Count > 5 ? 5 : nngModelInfos.Infos.Count;
            for (int i = 0; i < mCount; i++)
            {
                RefreshModuleInfo(nngModelInfos.Infos[i]);
            }
            CurrentModuleCount = mCount;

            // RefreshChannelShow removes each hidden channel again, stores its new Id and lowers
            // the count, so the user's hidden channels stay hidden across the reload.
            if (!IsShowCH1) RefreshChannelShow("CH1");
            if (!IsShowCH2) RefreshChannelShow("CH2");
            if (!IsShowCH3) RefreshChannelShow("CH3");
            if (!IsShowCH4) RefreshChannelShow("CH4");
            if (!IsShowCH5) RefreshChannelShow("CH5");

            Monitor.Exit(this);
        }

        /// <summary>
        /// Fetches one module by Id and copies its data into the listed entry with the same Id. The
        /// slot, mark and flags stay as they are, and an Id that is not listed changes nothing.
        /// </summary>
        private void RefreshModuleInfoById(string moduleId)
        {
            Monitor.Enter(this);
            // The finally block releases the monitor even if the request or the parsing throws.
            try
            {
                NngSetUpParameters model = new NngSetUpParameters();
                model.Parameters.Add("Id", moduleId);
                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                NngModuleInfo nngModule = commMsg.GetNngModel<NngModuleInfo>();
                int moduleIndex = _ModuleInfoList.FindIndex(m => m != null && m.Id == nngModule.Id);
                if (moduleIndex != -1)
                    this.RefreshModuleInfo(_ModuleInfoList[moduleIndex], nngModule);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Builds a fresh ModuleInfo from a reported module, sets its channel flags and mark,
        /// inserts it into _ModuleInfoList in ascending channel-name order, renumbers ModuleId 1 to
        /// n and reassigns the matching slot properties, then rebuilds MeasureMarkList. Example:
        /// [CH1, CH4] plus CH2 gives [CH1, CH2, CH4] with ModuleIds 1, 2, 3.
        /// </summary>
        private void RefreshModuleInfo(NngModuleInfo module)
        {
            // Locks on this instance. A thread that already holds it, such as RequestModulesInfo
            // or ShowChannel through ModuleOnOrOff, enters again without blocking.
            Monitor.Enter(this);

            var rd = LanguageHelper.LanguageResource;

            ModuleInfo moduleInfo = new ModuleInfo();
            moduleInfo.Id = module.Id;
            moduleInfo.SN = module.SN;
            moduleInfo.PortName = module.PortName;
            moduleInfo.MeasureType = module.MType;
            moduleInfo.Channel = module.Channel;
            moduleInfo.ChannelName = module.Name;

            // Local and LiquidLevel modules, and channel names other than CH1 to CH5, get no mark
            // and set no flag. Their MeasureMark keeps the ModuleInfo default.
            switch (module.MType)
            {
                case ModuleType.Local:
                    break;

                case ModuleType.LiquidLevel:
                    break;

                case ModuleType.Pressure:
                    if (string.Equals(module.Name, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH1;

                        IsEnableCH1 = true;
                        CH1IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH2;

                        IsEnableCH2 = true;
                        CH2IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH3;

                        IsEnableCH3 = true;
                        CH3IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH4;

                        IsEnableCH4 = true;
                        CH4IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH5;

                        IsEnableCH5 = true;
                        CH5IsP = true;
                    }
                    break;

                // Temperature and humidity share the TH marks and set CHnIsP to false.
                case ModuleType.Temperature:
                case ModuleType.Humidity:
                    if (string.Equals(module.Name, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH1;

                        IsEnableCH1 = true;
                        CH1IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH2;

                        IsEnableCH2 = true;
                        CH2IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH3;

                        IsEnableCH3 = true;
                        CH3IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH4;

                        IsEnableCH4 = true;
                        CH4IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH5;

                        IsEnableCH5 = true;
                        CH5IsP = false;
                    }
                    break;
            }

            // The digits choices are always 5, 6 and 7. The current value comes from the
            // functional item at the channel's selectIndex.
            moduleInfo.DigitsList = new ObservableCollection<int>() { 5, 6, 7 };
            moduleInfo.CurrentResolving = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Digits.ToString();
            moduleInfo.Rate = module.Channel.ModuleParameters.ReadRate.ToString();


            moduleInfo.StabilityJudgment.IsEnable = module.Channel.ModuleParameters.Stability.Enable;
            moduleInfo.StabilityJudgment.CurrentStabilitySetting = module.Channel.ModuleParameters.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.AbsoluteError;
            moduleInfo.StabilityJudgment.StabilityValueInPercent = module.Channel.ModuleParameters.Stability.StabilityValueInPercent;
            moduleInfo.StabilityJudgment.StabilityValue = module.Channel.ModuleParameters.Stability.StabilityValue;
            moduleInfo.StabilityJudgment.StabilityUnit = module.Channel.ModuleParameters.Stability.StabilityUnitName;
            // Several numbers are stored as text with a unit suffix (" s", " cm", " kg/m³" and so
            // on). SendModuleSettingInfo strips these exact suffixes before parsing, so the two
            // must be changed together.
            moduleInfo.StabilityJudgment.StabilityTime = module.Channel.ModuleParameters.Stability.StabilityTime.ToString() + " s";
            moduleInfo.StabilityJudgment.RangeDown = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.LRV;
            moduleInfo.StabilityJudgment.RangeUp = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.URV;


            moduleInfo.Filtering.IsEnable = module.Channel.ModuleParameters.Filter.Enable;
            // A filter type other than FirstOrder or Average leaves CurrentFilteringType at the
            // ModuleInfo default.
            if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.FirstOrder)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.FirstOrderFiltering;
            else if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.Average)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.AverageFiltering;
            moduleInfo.Filtering.FilterCoefficient = module.Channel.ModuleParameters.Filter.FirstOrderFilterFactor.ToString();
            moduleInfo.Filtering.FilterSamplingTime = module.Channel.ModuleParameters.Filter.FilterTime.ToString() + " s";


            moduleInfo.Tare.IsEnable = module.Channel.ModuleParameters.Tare.Enable;
            moduleInfo.Tare.PeelValue = module.Channel.ModuleParameters.Tare.TareValue.ToString() + " " + module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.Tare._PeelUnit = module.Channel.ModuleParameters.Tare.TareUnitName;


            moduleInfo.HeadHeightCorrection.IsEnable = module.Channel.ModuleParameters.HeightCorrection.Enable;
            // IsMetric chooses both the unit system and every suffix. For example, a metric height
            // of 12.5 is shown as "12.5 cm", and otherwise as "12.5 in".
            moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? SystemOfUnit.MetricSystem : SystemOfUnit.BritishSystem;
            moduleInfo.HeadHeightCorrection.AltitudeDiff = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " cm" : module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " in";
            moduleInfo.HeadHeightCorrection.MediumDensityNum = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " kg/m³" : module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " lb/ft³";
            moduleInfo.HeadHeightCorrection.GravitationalAcceleration = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " m/s²" : module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " ft/s²";
            moduleInfo.HeadHeightCorrection.Temperature = module.Channel.ModuleParameters.HeightCorrection.Temperature.ToString() + " " + module.Channel.ModuleParameters.HeightCorrection.TemperatureUnitText;
            moduleInfo.HeadHeightCorrection.TemperatureLow = module.Channel.ModuleParameters.HeightCorrection.TemperatureLow;
            moduleInfo.HeadHeightCorrection.TemperatureHigh = module.Channel.ModuleParameters.HeightCorrection.TemperatureHigh;

            DispatcherInvoke(() =>
            {
                MeasureMarkList.Add(moduleInfo.MeasureMark);
            });

            // Empty list: the new module takes slot 1 directly.
            if (this._ModuleInfoList.Count == 0)
            {
                moduleInfo.ModuleId = 1;
                ModuleInfo1 = moduleInfo;
                this._ModuleInfoList.Add(moduleInfo);
            }
            else
            {
                // With one to four modules already listed, each existing entry is replaced by its
                // DeepClone result, the list is cleared, and entries are added back in order, with
                // the new one placed before the first existing entry whose channel name compares
                // greater. With five listed, no case matches and the list stays unchanged.
                switch (this._ModuleInfoList.Count)
                {
                    case 1:
                        // After this branch, the list and the slot properties hold the objects
                        // returned by DeepClone, not the objects that were listed before.
                        ModuleInfo curModule0 = (ModuleInfo)this._ModuleInfoList[0].DeepClone();

                        this._ModuleInfoList.Clear();

                        // string.CompareTo is culture-sensitive. For names "CH1" to "CH5" it
                        // orders by the digit, and an equal name sorts after the existing entry.
                        if (module.Name.CompareTo(curModule0.ChannelName) < 0)
                        {
                            moduleInfo.ModuleId = 1;
                            this._ModuleInfoList.Add(moduleInfo);
                            this.ModuleInfo1 = moduleInfo;

                            curModule0.ModuleId = 2;
                            this._ModuleInfoList.Add(curModule0);
                            this.ModuleInfo2 = curModule0;
                        }
                        else
                        {
                            curModule0.ModuleId = 1;
                            this._ModuleInfoList.Add(curModule0);
                            this.ModuleInfo1 = curModule0;

                            moduleInfo.ModuleId = 2;
                            this._ModuleInfoList.Add(moduleInfo);
                            this.ModuleInfo2 = moduleInfo;
                        }
                        break;

                    // Two listed, example [CH1, CH3] plus CH2: CH2 is not before CH1 but is before
                    // CH3, so the result is [CH1, CH2, CH3] in slots 1 to 3.
                    case 2:
                        ModuleInfo curModule00 = (ModuleInfo)this._ModuleInfoList[0].DeepClone();
                        ModuleInfo curModule11 = (ModuleInfo)this._ModuleInfoList[1].DeepClone();

                        this._ModuleInfoList.Clear();

                        if (module.Name.CompareTo(curModule00.ChannelName) < 0)
                        {
                            moduleInfo.ModuleId = 1;
                            this._ModuleInfoList.Add(moduleInfo);
                            this.ModuleInfo1 = moduleInfo;

                            curModule00.ModuleId = 2;
                            this._ModuleInfoList.Add(curModule00);
                            this.ModuleInfo2 = curModule00;

                            curModule11.ModuleId = 3;
                            this._ModuleInfoList.Add(curModule11);
                            this.ModuleInfo3 = curModule11;
                        }
                        else
                        {
                            curModule00.ModuleId = 1;
                            this._ModuleInfoList.Add(curModule00);
                            this.ModuleInfo1 = curModule00;

                            if (module.Name.CompareTo(curModule11.ChannelName) < 0)
                            {
                                moduleInfo.ModuleId = 2;
                                this._ModuleInfoList.Add(moduleInfo);
                                this.ModuleInfo2 = moduleInfo;

                                curModule11.ModuleId = 3;
                                this._ModuleInfoList.Add(curModule11);
                                this.ModuleInfo3 = curModule11;
                            }
                            else
                            {
                                curModule11.ModuleId = 2;
                                this._ModuleInfoList.Add(curModule11);
                                this.ModuleInfo2 = curModule11;

                                moduleInfo.ModuleId = 3;
                                this._ModuleInfoList.Add(moduleInfo);
                                this.ModuleInfo3 = moduleInfo;
                            }
                        }
                        break;

                    // Three listed, example [CH1, CH2, CH4] plus CH5: it compares later than all
                    // three, so it lands in slot 4.
                    case 3:
                        ModuleInfo curModule000 = (ModuleInfo)this._ModuleInfoList[0].DeepClone();
                        ModuleInfo curModule111 = (ModuleInfo)this._ModuleInfoList[1].DeepClone();
                        ModuleInfo curModule222 = (ModuleInfo)this._ModuleInfoList[2].DeepClone();

                        this._ModuleInfoList.Clear();

                        if (module.Name.CompareTo(curModule000.ChannelName) < 0)
                        {
                            moduleInfo.ModuleId = 1;
                            this._ModuleInfoList.Add(moduleInfo);
                            this.ModuleInfo1 = moduleInfo;

                            curModule000.ModuleId = 2;
                            this._ModuleInfoList.Add(curModule000);
                            this.ModuleInfo2 = curModule000;

                            curModule111.ModuleId = 3;
                            this._ModuleInfoList.Add(curModule111);
                            this.ModuleInfo3 = curModule111;

                            curModule222.ModuleId = 4;
                            this._ModuleInfoList.Add(curModule222);
                            this.ModuleInfo4 = curModule222;
                        }
                        else
                        {
                            curModule000.ModuleId = 1;
                            this._ModuleInfoList.Add(curModule000);
                            this.ModuleInfo1 = curModule000;

                            if (module.Name.CompareTo(curModule111.ChannelName) < 0)
                            {
                                moduleInfo.ModuleId = 2;
                                this._ModuleInfoList.Add(moduleInfo);
                                this.ModuleInfo2 = moduleInfo;

                                curModule111.ModuleId = 3;
                                this._ModuleInfoList.Add(curModule111);
                                this.ModuleInfo3 = curModule111;

                                curModule222.ModuleId = 4;
                                this._ModuleInfoList.Add(curModule222);
                                this.ModuleInfo4 = curModule222;
                            }
                            else
                            {
                                curModule111.ModuleId = 2;
                                this._ModuleInfoList.Add(curModule111);
                                this.ModuleInfo2 = curModule111;

                                if (module.Name.CompareTo(curModule222.ChannelName) < 0)
                                {
                                    moduleInfo.ModuleId = 3;
                                    this._ModuleInfoList.Add(moduleInfo);
                                    this.ModuleInfo3 = moduleInfo;

                                    curModule222.ModuleId = 4;
                                    this._ModuleInfoList.Add(curModule222);
                                    this.ModuleInfo4 = curModule222;
                                }
                                else
                                {
                                    curModule222.ModuleId = 3;
                                    this._ModuleInfoList.Add(curModule222);
                                    this.ModuleInfo3 = curModule222;

                                    moduleInfo.ModuleId = 4;
                                    this._ModuleInfoList.Add(moduleInfo);
                                    this.ModuleInfo4 = moduleInfo;
                                }
                            }
                        }
                        break;

                    // Four listed, example [CH2, CH3, CH4, CH5] plus CH1: it compares before CH2,
                    // so it takes slot 1 and the other four shift to slots 2 to 5.
                    case 4:
                        ModuleInfo curModule0000 = (ModuleInfo)this._ModuleInfoList[0].DeepClone();
                        ModuleInfo curModule1111 = (ModuleInfo)this._ModuleInfoList[1].DeepClone();
                        ModuleInfo curModule2222 = (ModuleInfo)this._ModuleInfoList[2].DeepClone();
                        ModuleInfo curModule3333 = (ModuleInfo)this._ModuleInfoList[3].DeepClone();

                        this._ModuleInfoList.Clear();

                        if (module.Name.CompareTo(curModule0000.ChannelName) < 0)
                        {
                            moduleInfo.ModuleId = 1;
                            this._ModuleInfoList.Add(moduleInfo);
                            this.ModuleInfo1 = moduleInfo;

                            curModule0000.ModuleId = 2;
                            this._ModuleInfoList.Add(curModule0000);
                            this.ModuleInfo2 = curModule0000;

                            curModule1111.ModuleId = 3;
                            this._ModuleInfoList.Add(curModule1111);
                            this.ModuleInfo3 = curModule1111;

                            curModule2222.ModuleId = 4;
                            this._ModuleInfoList.Add(curModule2222);
                            this.ModuleInfo4 = curModule2222;

                            curModule3333.ModuleId = 5;
                            this._ModuleInfoList.Add(curModule3333);
                            this.ModuleInfo5 = curModule3333;
                        }
                        else
                        {
                            curModule0000.ModuleId = 1;
                            this._ModuleInfoList.Add(curModule0000);
                            this.ModuleInfo1 = curModule0000;

                            if (module.Name.CompareTo(curModule1111.ChannelName) < 0)
                            {
                                moduleInfo.ModuleId = 2;
                                this._ModuleInfoList.Add(moduleInfo);
                                this.ModuleInfo2 = moduleInfo;

                                curModule1111.ModuleId = 3;
                                this._ModuleInfoList.Add(curModule1111);
                                this.ModuleInfo3 = curModule1111;

                                curModule2222.ModuleId = 4;
                                this._ModuleInfoList.Add(curModule2222);
                                this.ModuleInfo4 = curModule2222;

                                curModule3333.ModuleId = 5;
                                this._ModuleInfoList.Add(curModule3333);
                                this.ModuleInfo5 = curModule3333;
                            }
                            else
                            {
                                curModule1111.ModuleId = 2;
                                this._ModuleInfoList.Add(curModule1111);
                                this.ModuleInfo2 = curModule1111;

                                if (module.Name.CompareTo(curModule2222.ChannelName) < 0)
                                {
                                    moduleInfo.ModuleId = 3;
                                    this._ModuleInfoList.Add(moduleInfo);
                                    this.ModuleInfo3 = moduleInfo;

                                    curModule2222.ModuleId = 4;
                                    this._ModuleInfoList.Add(curModule2222);
                                    this.ModuleInfo4 = curModule2222;

                                    curModule3333.ModuleId = 5;
                                    this._ModuleInfoList.Add(curModule3333);
                                    this.ModuleInfo5 = curModule3333;
                                }
                                else
                                {
                                    curModule2222.ModuleId = 3;
                                    this._ModuleInfoList.Add(curModule2222);
                                    this.ModuleInfo3 = curModule2222;

                                    if (module.Name.CompareTo(curModule3333.ChannelName) < 0)
                                    {
                                        moduleInfo.ModuleId = 4;
                                        this._ModuleInfoList.Add(moduleInfo);
                                        this.ModuleInfo4 = moduleInfo;

                                        curModule3333.ModuleId = 5;
                                        this._ModuleInfoList.Add(curModule3333);
                                        this.ModuleInfo5 = curModule3333;
                                    }
                                    else
                                    {
                                        curModule3333.ModuleId = 4;
                                        this._ModuleInfoList.Add(curModule3333);
                                        this.ModuleInfo4 = curModule3333;

                                        moduleInfo.ModuleId = 5;
                                        this._ModuleInfoList.Add(moduleInfo);
                                        this.ModuleInfo5 = moduleInfo;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // Marks are rebuilt from the list so they follow slot order without duplicates.
            List<MeasureMark> marks = this._ModuleInfoList.Select(m => m.MeasureMark).ToList();
            // The lambda uses the marks captured just above, not the list itself, so later changes
            // to _ModuleInfoList do not alter what is shown.
            DispatcherInvoke(() =>
            {
                MeasureMarkList.Clear();
                foreach (MeasureMark mark in marks)
                    MeasureMarkList.Add(mark);
            });

            Monitor.Exit(this);
        }

        /// <summary>
        /// Moves an already-built module into slot moduleId. It changes that object's ModuleId,
        /// derives its mark and flags again from MeasureType and ChannelName, appends its mark and
        /// assigns the slot property. Callers clear MeasureMarkList first and loop with i + 1, so
        /// the marks come out in slot order.
        /// </summary>
        private void RefreshModuleInfo(int moduleId, ModuleInfo module)
        {
            Monitor.Enter(this);

            var rd = LanguageHelper.LanguageResource;

            // The same object is used, not a copy, so the list entry and the slot share it.
            ModuleInfo moduleInfo = module;
            moduleInfo.ModuleId = moduleId;

            switch (module.MeasureType)
            {
                case ModuleType.Local:
                    break;

                case ModuleType.LiquidLevel:
                    break;

                case ModuleType.Pressure:
                    if (string.Equals(module.ChannelName, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH1;

                        IsEnableCH1 = true;
                        CH1IsP = true;
                    }
                    else if (string.Equals(module.ChannelName, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH2;

                        IsEnableCH2 = true;
                        CH2IsP = true;
                    }
                    else if (string.Equals(module.ChannelName, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH3;

                        IsEnableCH3 = true;
                        CH3IsP = true;
                    }
                    else if (string.Equals(module.ChannelName, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH4;

                        IsEnableCH4 = true;
                        CH4IsP = true;
                    }
                    else if (string.Equals(module.ChannelName, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH5;

                        IsEnableCH5 = true;
                        CH5IsP = true;
                    }
                    break;

                case ModuleType.Temperature:
                case ModuleType.Humidity:
                    if (string.Equals(module.ChannelName, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH1;

                        IsEnableCH1 = true;
                        CH1IsP = false;
                    }
                    else if (string.Equals(module.ChannelName, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH2;

                        IsEnableCH2 = true;
                        CH2IsP = false;
                    }
                    else if (string.Equals(module.ChannelName, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH3;

                        IsEnableCH3 = true;
                        CH3IsP = false;
                    }
                    else if (string.Equals(module.ChannelName, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH4;

                        IsEnableCH4 = true;
                        CH4IsP = false;
                    }
                    else if (string.Equals(module.ChannelName, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH5;

                        IsEnableCH5 = true;
                        CH5IsP = false;
                    }
                    break;
            }

            // Appends rather than rebuilds, which depends on the caller having cleared the list.
            // For example, removing CH2 from [CH1, CH2, CH3] gives marks for CH1 and then CH3.
            DispatcherInvoke(() =>
            {
                MeasureMarkList.Add(moduleInfo.MeasureMark);
            });

            // A moduleId outside 1 to 5 sets no slot, although the mark was still added.
            switch (moduleId)
            {
                case 1:
                    this.ModuleInfo1 = moduleInfo;
                    break;

                case 2:
                    this.ModuleInfo2 = moduleInfo;
                    break;

                case 3:
                    this.ModuleInfo3 = moduleInfo;
                    break;

                case 4:
                    this.ModuleInfo4 = moduleInfo;
                    break;

                case 5:
                    this.ModuleInfo5 = moduleInfo;
                    break;
            }

            Monitor.Exit(this);
        }

        /// <summary>
        /// Refresh _ModuleInfo
        /// </summary>
        private void RefreshModuleInfo(ModuleInfo moduleInfo, NngModuleInfo module)
        {
            // Updates fields in place only. The slot, ModuleId, MeasureMark and channel flags are
            // not touched, even if MType changed. The callers hold the monitor.
            moduleInfo.Id = module.Id;
            moduleInfo.SN = module.SN;
            moduleInfo.ChannelName = module.Name;
            moduleInfo.PortName = module.PortName;
            moduleInfo.MeasureType = module.MType;
            moduleInfo.Channel = module.Channel;

            // This mapping repeats the one in the NngModuleInfo overload. A field added to one
            // must be added to the other, or modules reloaded by Id will differ from newly placed
            // ones.
            moduleInfo.DigitsList = new ObservableCollection<int>() { 5, 6, 7 };
            moduleInfo.CurrentResolving = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Digits.ToString();
            moduleInfo.Rate = module.Channel.ModuleParameters.ReadRate.ToString();


            moduleInfo.StabilityJudgment.IsEnable = module.Channel.ModuleParameters.Stability.Enable;
            moduleInfo.StabilityJudgment.CurrentStabilitySetting = module.Channel.ModuleParameters.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.AbsoluteError;
            moduleInfo.StabilityJudgment.StabilityValueInPercent = module.Channel.ModuleParameters.Stability.StabilityValueInPercent;
            moduleInfo.StabilityJudgment.StabilityValue = module.Channel.ModuleParameters.Stability.StabilityValue;
            moduleInfo.StabilityJudgment.StabilityUnit = module.Channel.ModuleParameters.Stability.StabilityUnitName;
            moduleInfo.StabilityJudgment.StabilityTime = module.Channel.ModuleParameters.Stability.StabilityTime.ToString() + " s";
            moduleInfo.StabilityJudgment.RangeDown = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.LRV;
            moduleInfo.StabilityJudgment.RangeUp = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.URV;


            moduleInfo.Filtering.IsEnable = module.Channel.ModuleParameters.Filter.Enable;
            if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.FirstOrder)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.FirstOrderFiltering;
            else if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.Average)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.AverageFiltering;
            moduleInfo.Filtering.FilterCoefficient = module.Channel.ModuleParameters.Filter.FirstOrderFilterFactor.ToString();
            moduleInfo.Filtering.FilterSamplingTime = module.Channel.ModuleParameters.Filter.FilterTime.ToString() + " s";

            moduleInfo.Tare.IsEnable = module.Channel.ModuleParameters.Tare.Enable;
            moduleInfo.Tare.PeelValue = module.Channel.ModuleParameters.Tare.TareValue.ToString() + " " + module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.Tare._PeelUnit = module.Channel.ModuleParameters.Tare.TareUnitName;


            moduleInfo.HeadHeightCorrection.IsEnable = module.Channel.ModuleParameters.HeightCorrection.Enable;
            moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? SystemOfUnit.MetricSystem : SystemOfUnit.BritishSystem;
            moduleInfo.HeadHeightCorrection.AltitudeDiff = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " cm" : module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " in";
            moduleInfo.HeadHeightCorrection.MediumDensityNum = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " kg/m³" : module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " lb/ft³";
            moduleInfo.HeadHeightCorrection.GravitationalAcceleration = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " m/s²" : module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " ft/s²";
            moduleInfo.HeadHeightCorrection.Temperature = module.Channel.ModuleParameters.HeightCorrection.Temperature.ToString() + " " + module.Channel.ModuleParameters.HeightCorrection.TemperatureUnitText;
            moduleInfo.HeadHeightCorrection.TemperatureLow = module.Channel.ModuleParameters.HeightCorrection.TemperatureLow;
            moduleInfo.HeadHeightCorrection.TemperatureHigh = module.Channel.ModuleParameters.HeightCorrection.TemperatureHigh;
        }

        private void RefreshModuleEnableSetPType(ModuleInfo moduleInfo, NngModuleInfo module)
        {
        }

        /// <summary>
        /// Demo layout used without a connection: slot 1 pressure, slot 2 temperature, slot 3
        /// humidity, slots 4 and 5 pressure, each with the mark given here.
        /// </summary>
        private void RefreshParamInfo()
        {
            ModuleInfo1 = InitParamInfo(1, MeasureMark.P_CH1);
            ModuleInfo2 = InitParamInfo(2, MeasureMark.TH_CH1);
            ModuleInfo3 = InitParamInfo(3, MeasureMark.TH_CH2);
            ModuleInfo4 = InitParamInfo(4, MeasureMark.P_CH2);
            ModuleInfo5 = InitParamInfo(5, MeasureMark.P_CH3);
        }

        /// <summary>
        /// The measure type is picked by moduleId, not by the mark: 2 is temperature, 3 is humidity
        /// and any other is pressure. Each gets four fixed sample rows with the last row's border
        /// off, and SortIndex is left unset.
        /// </summary>
        private ModuleInfo InitParamInfo(int moduleId, MeasureMark measureMark)
        {
            var rd = LanguageHelper.LanguageResource;

            ModuleInfo moduleInfo = new ModuleInfo();
            moduleInfo.ModuleId = moduleId;
            moduleInfo.MeasureMark = measureMark;
            moduleInfo.MeasureValue = DecimalDigitsRound.GetBindingValue(100, 3);
            moduleInfo.DigitsList = new ObservableCollection<int>(new List<int>() { 5, 6, 7 });
            moduleInfo.ExtendInfoList = new ObservableCollection<ExtendInfo>();

            // The sample strings are fixed display text, not readings. Their Names are built from
            // the current language resources, which RefreshModuleExtendInfo can rebuild later by
            // Tag.
            if (moduleId == 2)
            {
                moduleInfo.MeasureType = ModuleType.Temperature;
                moduleInfo.MeasureUnit = "°C";
                moduleInfo.MeasureLimit = "(0 ~ 5000) °C";
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "TemperatureChangeRate", Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }), Unit = "°C/min", Value = "32.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Temperature", Name = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() }), Unit = "°C", Value = "36.125", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Min", Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() }), Unit = "°C", Value = "30.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Max", Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() }), Unit = "°C", Value = "40.000", IsChecked = true, IsShowBorder = false });
            }
            else if (moduleId == 3)
            {
                moduleInfo.MeasureType = ModuleType.Humidity;
                moduleInfo.MeasureUnit = "%RH";
                moduleInfo.MeasureLimit = "(0 ~ 5000) %RH";
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "HumidityChangeRate", Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }), Unit = "%RH/min", Value = "50.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Humidity", Name = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() }), Unit = "%RH", Value = "36.125", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Max", Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() }), Unit = "%RH", Value = "80.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Avg", Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() }), Unit = "%RH", Value = "55.000", IsChecked = true, IsShowBorder = false });
            }
            else
            {
                moduleInfo.MeasureType = ModuleType.Pressure;
                moduleInfo.MeasureUnit = "kPa";
                moduleInfo.MeasureLimit = "(0 ~ 5000) kPa";
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "PressureChangeRate", Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }), Unit = "KPa/min", Value = "88.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Pressure", Name = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Colon"].ToString() }), Unit = "KPa", Value = "36.125", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Min", Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() }), Unit = "KPa", Value = "60.000", IsChecked = true });
                moduleInfo.ExtendInfoList.Add(new ExtendInfo() { Tag = "Avg", Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() }), Unit = "KPa", Value = "80.000", IsChecked = true, IsShowBorder = false });
            }

            // Sample modules always show their extra info area.
            moduleInfo.IsShowExtendInfos = true;

            return moduleInfo;
        }

        #endregion

        #region Window display style
        /// <summary>
        /// Opens the system settings dialog with either the live module list or the five demo
        /// slots. When connected, an OK reloads each listed module by Id. When not connected, an OK
        /// applies the module count chosen in the dialog and rebuilds the marks. In both offline
        /// cases, the row names of the visible slots are then translated again.
        /// </summary>
        public override void SystemSettings()
        {
            base.SystemSettings();

            List<ModuleInfo> curProductModules = new List<ModuleInfo>();

            if (Nng.NngClient.Entity.IsInitialize)
            {
                // The live list itself is passed, not a copy, so the dialog sees the same
                // ModuleInfo objects that the slots show.
                curProductModules = this._ModuleInfoList;
            }
            else
            {
                curProductModules.Add(ModuleInfo1);
                curProductModules.Add(ModuleInfo2);
                curProductModules.Add(ModuleInfo3);
                curProductModules.Add(ModuleInfo4);
                curProductModules.Add(ModuleInfo5);
            }

            SystemSettingViewModel vm = new SystemSettingViewModel(curProductModules, Nng.NngClient.Entity.IsInitialize);

            // The dialog's view model follows language changes only while the modal dialog is
            // open, and is unsubscribed right after it closes.
            LanguageHelper.LanguageChange += vm.RefreshShowContent;

            bool? visualizeResult = _uiVisualizer.ShowDialog("SystemSettingWindow", vm);

            LanguageHelper.LanguageChange -= vm.RefreshShowContent;

            var rd = LanguageHelper.LanguageResource;

            // IsInitialize is read again after the dialog, so a connection made while it was open
            // sends the result down the connected branch.
            if (Nng.NngClient.Entity.IsInitialize)
            {
                if (visualizeResult.HasValue && visualizeResult.Value)
                {
                    foreach (ModuleInfo info in curProductModules)
                    {
                        RefreshModuleInfoById(info.Id);
                    }
                }
            }
            else
            {
                if (visualizeResult.HasValue && visualizeResult.Value)
                {
                    // Offline, the count chosen in the dialog decides how many demo slots are
                    // shown. For example, 3 lists the marks of slots 1 to 3.
                    this.CurrentModuleCount = vm.CurrentModuleCount;

                    MeasureMarkList.Clear();

                    switch (CurrentModuleCount)
                    {
                        case 1:
                            MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            break;

                        case 2:
                            MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo2.MeasureMark);
                            break;

                        case 3:
                            MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo2.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo3.MeasureMark);
                            break;

                        case 4:
                            MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo2.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo3.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo4.MeasureMark);
                            break;

                        case 5:
                            MeasureMarkList.Add(ModuleInfo1.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo2.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo3.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo4.MeasureMark);
                            MeasureMarkList.Add(ModuleInfo5.MeasureMark);
                            break;
                    }
                }

                // Runs whether or not OK was pressed, and rebuilds the row names of the first n
                // slots from the current resources. A count of -1 or 0 matches no case.
                switch (CurrentModuleCount)
                {
                    case 1:
                        RefreshModuleExtendInfo(rd, ModuleInfo1);
                        break;
                    case 2:
                        RefreshModuleExtendInfo(rd, ModuleInfo1);
                        RefreshModuleExtendInfo(rd, ModuleInfo2);
                        break;
                    case 3:
                        RefreshModuleExtendInfo(rd, ModuleInfo1);
                        RefreshModuleExtendInfo(rd, ModuleInfo2);
                        RefreshModuleExtendInfo(rd, ModuleInfo3);
                        break;
                    case 4:
                        RefreshModuleExtendInfo(rd, ModuleInfo1);
                        RefreshModuleExtendInfo(rd, ModuleInfo2);
                        RefreshModuleExtendInfo(rd, ModuleInfo3);
                        RefreshModuleExtendInfo(rd, ModuleInfo4);
                        break;
                    case 5:
                        RefreshModuleExtendInfo(rd, ModuleInfo1);
                        RefreshModuleExtendInfo(rd, ModuleInfo2);
                        RefreshModuleExtendInfo(rd, ModuleInfo3);
                        RefreshModuleExtendInfo(rd, ModuleInfo4);
                        RefreshModuleExtendInfo(rd, ModuleInfo5);
                        break;
                }
            }
        }

        private void EditControlModel(int param)
        {
            switch (param)
            {
                case 1:
                    break;

                case 2:
                    break;

                case 3:
                    break;

                case 4:
                    break;

                case 5:
                    break;
            }
        }

        /// <summary>
        /// Opens module settings for slot param, passing the slot's DeepClone result rather than
        /// the slot object. On OK with a connection, the slot's module is reloaded by Id. Without a
        /// connection, OK changes nothing here.
        /// </summary>
        private void ModuleSetting(int param)
        {
            switch (param)
            {
                case 1:
                    ModuleSettingViewModel model1 = new ModuleSettingViewModel((ModuleInfo)this.ModuleInfo1.DeepClone(), Nng.NngClient.Entity.IsInitialize);

                    LanguageHelper.LanguageChange += model1.RefreshItemTextShow;

                    bool? visualizeResult1 = _uiVisualizer.ShowDialog("ModuleSettingWindow", model1);

                    LanguageHelper.LanguageChange -= model1.RefreshItemTextShow;

                    // Only an explicit true counts. Closing the dialog without a result is treated
                    // like cancel.
                    if (visualizeResult1.HasValue && visualizeResult1.Value)
                    {
                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        RefreshModuleInfoById(this.ModuleInfo1.Id);
                    }
                    break;

                case 2:
                    ModuleSettingViewModel model2 = new ModuleSettingViewModel((ModuleInfo)this.ModuleInfo2.DeepClone(), Nng.NngClient.Entity.IsInitialize);

                    LanguageHelper.LanguageChange += model2.RefreshItemTextShow;

                    bool? visualizeResult2 = _uiVisualizer.ShowDialog("ModuleSettingWindow", model2);

                    LanguageHelper.LanguageChange -= model2.RefreshItemTextShow;

                    if (visualizeResult2.HasValue && visualizeResult2.Value)
                    {
                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        RefreshModuleInfoById(this.ModuleInfo2.Id);
                    }
                    break;

                case 3:
                    ModuleSettingViewModel model3 = new ModuleSettingViewModel((ModuleInfo)this.ModuleInfo3.DeepClone(), Nng.NngClient.Entity.IsInitialize);

                    LanguageHelper.LanguageChange += model3.RefreshItemTextShow;

                    bool? visualizeResult3 = _uiVisualizer.ShowDialog("ModuleSettingWindow", model3);

                    LanguageHelper.LanguageChange -= model3.RefreshItemTextShow;

                    if (visualizeResult3.HasValue && visualizeResult3.Value)
                    {
                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        RefreshModuleInfoById(this.ModuleInfo3.Id);
                    }
                    break;

                case 4:
                    ModuleSettingViewModel model4 = new ModuleSettingViewModel((ModuleInfo)this.ModuleInfo4.DeepClone(), Nng.NngClient.Entity.IsInitialize);

                    LanguageHelper.LanguageChange += model4.RefreshItemTextShow;

                    bool? visualizeResult4 = _uiVisualizer.ShowDialog("ModuleSettingWindow", model4);

                    LanguageHelper.LanguageChange -= model4.RefreshItemTextShow;

                    if (visualizeResult4.HasValue && visualizeResult4.Value)
                    {
                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        RefreshModuleInfoById(this.ModuleInfo4.Id);
                    }
                    break;

                case 5:
                    ModuleSettingViewModel model5 = new ModuleSettingViewModel((ModuleInfo)this.ModuleInfo5.DeepClone(), Nng.NngClient.Entity.IsInitialize);

                    LanguageHelper.LanguageChange += model5.RefreshItemTextShow;

                    bool? visualizeResult5 = _uiVisualizer.ShowDialog("ModuleSettingWindow", model5);

                    LanguageHelper.LanguageChange -= model5.RefreshItemTextShow;

                    if (visualizeResult5.HasValue && visualizeResult5.Value)
                    {
                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        RefreshModuleInfoById(this.ModuleInfo5.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Zeroing needs a connection. Without one the command does nothing.
        /// </summary>
        private void ZeroClearing(int param)
        {
            if (!Nng.NngClient.Entity.IsInitialize) return;

            switch (param)
            {
                case 1:
                    SendZeroInfo(ModuleInfo1);
                    break;

                case 2:
                    SendZeroInfo(ModuleInfo2);
                    break;

                case 3:
                    SendZeroInfo(ModuleInfo3);
                    break;

                case 4:
                    SendZeroInfo(ModuleInfo4);
                    break;

                case 5:
                    SendZeroInfo(ModuleInfo5);
                    break;
            }
        }

        /// <summary>
        /// Sends a zeroing request with the module Id. If the reply is not OK, an error sound plays
        /// and a modal tip is shown on the calling thread. A successful reply gives no feedback.
        /// </summary>
        private void SendZeroInfo(ModuleInfo moduleInfo)
        {
            NngSetUpParameters model = new NngSetUpParameters();
            model.Parameters.Add("Id", moduleInfo.Id);
            NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.ZeroClearing, model);

            NngReplyMsg replyMsg = commMsg.GetNngModel<NngReplyMsg>();
            if (!replyMsg.IsOK)
            {
                var rd = LanguageHelper.LanguageResource;
                SoundHelper.PlayErrorAudio();
                InformationDialog dialog = new InformationDialog(rd["Tip"].ToString(), rd["ResetZeroFailed"].ToString(), false);
                dialog.ShowDialog();
            }
        }
        #endregion

        #region AddExtendInfoList
        /// <summary>
        /// Slots 1 to 3 open the extra-info selection dialog on the slot's own ModuleInfo object
        /// rather than a clone.
        /// </summary>
        private void AddExtendInfo(int param)
        {
            switch (param)
            {
                case 1:
                    SelectExtendInfoViewModel model1 = new SelectExtendInfoViewModel(ModuleInfo1);
                    bool? visualizeResult1 = _uiVisualizer.ShowDialog("SelectExtendInfoWindow", model1);
                    if (visualizeResult1.HasValue && visualizeResult1.Value) // A non accidental operation
                    {
                    }
                    break;

                case 2:
                    SelectExtendInfoViewModel model2 = new SelectExtendInfoViewModel(ModuleInfo2);
                    bool? visualizeResult2 = _uiVisualizer.ShowDialog("SelectExtendInfoWindow", model2);
                    if (visualizeResult2.HasValue && visualizeResult2.Value) // A non accidental operation
                    {
                    }
                    break;

                case 3:
                    SelectExtendInfoViewModel model3 = new SelectExtendInfoViewModel(ModuleInfo3);
                    bool? visualizeResult3 = _uiVisualizer.ShowDialog("SelectExtendInfoWindow", model3);
                    if (visualizeResult3.HasValue && visualizeResult3.Value) // A non accidental operation
                    {
                    }
                    break;

                case 4:
                    break;

                case 5:
                    break;
            }
        }
        #endregion

        #region SelectUnitCommand

        /// <summary>
        /// Opens unit selection for slot param. Pressure modules use the pressure unit call and
        /// show the custom-unit button, temperature modules use the temperature unit call, and any
        /// other type leaves the switch without a dialog.
        /// </summary>
        private void SelectUnit(int param)
        {
            // Shared by all cases. Only the pressure branches set it to true.
            bool isShowCustomUnit = false;

            switch (param)
            {
                case 1:
                    MethodName methodName1 = MethodName.None;
                    if (ModuleInfo1.MeasureType == ModuleType.Pressure)
                    {
                        methodName1 = MethodName.SetPressureUnit;
                        isShowCustomUnit = true;
                    }
                    else if (ModuleInfo1.MeasureType == ModuleType.Temperature)
                    {
                        methodName1 = MethodName.SetTemperatureUnit;
                    }
                    else
                    {
                        break;
                    }
                    // The dialog gets the current unit text, module Id, chosen call and unit Id,
                    // so it can mark the current choice.
                    SelectUnitViewModel model1 = new SelectUnitViewModel(ModuleInfo1.MeasureUnit, ModuleInfo1.Id, methodName1, ModuleInfo1.UnitId);
                    model1.IsShowCustomUnitButton = isShowCustomUnit;
                    if (_uiVisualizer.ShowDialog("SelectUnitWindow", model1).Value)
                    {
                        // The local unit Id and text change before the connection check, so an
                        // offline OK still updates what the slot shows.
                        ModuleInfo1.UnitId = model1.SelectUnitID;
                        ModuleInfo1.MeasureUnit = model1.SelectUnit;

                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        SendModuleSettingInfo(ModuleInfo1, NngModuleSettingType.SetUpUnitID);
                        // SendModuleSettingInfo is async void and returns at its first await,
                        // before the request has been answered. This 100 ms pause only delays the
                        // reload that follows.
                        Thread.Sleep(100);
                        RefreshModuleInfoById(this.ModuleInfo1.Id);
                    }
                    break;

                case 2:
                    MethodName methodName2 = MethodName.None;
                    if (ModuleInfo2.MeasureType == ModuleType.Pressure)
                    {
                        methodName2 = MethodName.SetPressureUnit;
                        isShowCustomUnit = true;
                    }
                    else if (ModuleInfo2.MeasureType == ModuleType.Temperature)
                    {
                        methodName2 = MethodName.SetTemperatureUnit;
                    }
                    else
                    {
                        break;
                    }
                    SelectUnitViewModel model2 = new SelectUnitViewModel(ModuleInfo2.MeasureUnit, ModuleInfo2.Id, methodName2, ModuleInfo2.UnitId);
                    model2.IsShowCustomUnitButton = isShowCustomUnit;
                    if (_uiVisualizer.ShowDialog("SelectUnitWindow", model2).Value)
                    {
                        ModuleInfo2.UnitId = model2.SelectUnitID;
                        ModuleInfo2.MeasureUnit = model2.SelectUnit;

                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        SendModuleSettingInfo(ModuleInfo2, NngModuleSettingType.SetUpUnitID);
                        Thread.Sleep(100);
                        RefreshModuleInfoById(this.ModuleInfo2.Id);
                    }
                    break;

                case 3:
                    MethodName methodName3 = MethodName.None;
                    if (ModuleInfo3.MeasureType == ModuleType.Pressure)
                    {
                        methodName3 = MethodName.SetPressureUnit;
                        isShowCustomUnit = true;
                    }
                    else if (ModuleInfo3.MeasureType == ModuleType.Temperature)
                    {
                        methodName3 = MethodName.SetTemperatureUnit;
                    }
                    else
                    {
                        break;
                    }
                    SelectUnitViewModel model3 = new SelectUnitViewModel(ModuleInfo3.MeasureUnit, ModuleInfo3.Id, methodName3, ModuleInfo3.UnitId);
                    model3.IsShowCustomUnitButton = isShowCustomUnit;
                    if (_uiVisualizer.ShowDialog("SelectUnitWindow", model3).Value)
                    {
                        ModuleInfo3.UnitId = model3.SelectUnitID;
                        ModuleInfo3.MeasureUnit = model3.SelectUnit;

                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        SendModuleSettingInfo(ModuleInfo3, NngModuleSettingType.SetUpUnitID);
                        Thread.Sleep(100);
                        RefreshModuleInfoById(this.ModuleInfo3.Id);
                    }
                    break;

                case 4:
                    MethodName methodName4 = MethodName.None;
                    if (ModuleInfo4.MeasureType == ModuleType.Pressure)
                    {
                        methodName4 = MethodName.SetPressureUnit;
                        isShowCustomUnit = true;
                    }
                    else if (ModuleInfo4.MeasureType == ModuleType.Temperature)
                    {
                        methodName4 = MethodName.SetTemperatureUnit;
                    }
                    else
                    {
                        break;
                    }
                    SelectUnitViewModel model4 = new SelectUnitViewModel(ModuleInfo4.MeasureUnit, ModuleInfo4.Id, methodName4, ModuleInfo4.UnitId);
                    model4.IsShowCustomUnitButton = isShowCustomUnit;
                    if (_uiVisualizer.ShowDialog("SelectUnitWindow", model4).Value)
                    {
                        ModuleInfo4.UnitId = model4.SelectUnitID;
                        ModuleInfo4.MeasureUnit = model4.SelectUnit;

                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        SendModuleSettingInfo(ModuleInfo4, NngModuleSettingType.SetUpUnitID);
                        Thread.Sleep(100);
                        RefreshModuleInfoById(this.ModuleInfo4.Id);
                    }
                    break;

                case 5:
                    MethodName methodName5 = MethodName.None;
                    if (ModuleInfo5.MeasureType == ModuleType.Pressure)
                    {
                        methodName5 = MethodName.SetPressureUnit;
                        isShowCustomUnit = true;
                    }
                    else if (ModuleInfo5.MeasureType == ModuleType.Temperature)
                    {
                        methodName5 = MethodName.SetTemperatureUnit;
                    }
                    else
                    {
                        break;
                    }
                    SelectUnitViewModel model5 = new SelectUnitViewModel(ModuleInfo5.MeasureUnit, ModuleInfo5.Id, methodName5, ModuleInfo5.UnitId);
                    model5.IsShowCustomUnitButton = isShowCustomUnit;
                    if (_uiVisualizer.ShowDialog("SelectUnitWindow", model5).Value)
                    {
                        ModuleInfo5.UnitId = model5.SelectUnitID;
                        ModuleInfo5.MeasureUnit = model5.SelectUnit;

                        if (!Nng.NngClient.Entity.IsInitialize) return;
                        SendModuleSettingInfo(ModuleInfo5, NngModuleSettingType.SetUpUnitID);
                        Thread.Sleep(100);
                        RefreshModuleInfoById(this.ModuleInfo5.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Needs a connection. The range info carries the slot number and the chosen
        /// functional-item index.
        /// </summary>
        private void SwitchRange(ModuleRangeInfo rangeInfo)
        {
            if (!Nng.NngClient.Entity.IsInitialize) return;

            switch (rangeInfo.ModuleId)
            {
                case 1:
                    SwitchModuleInfo(this.ModuleInfo1, rangeInfo.SelectIndex);
                    break;

                case 2:
                    SwitchModuleInfo(this.ModuleInfo2, rangeInfo.SelectIndex);
                    break;

                case 3:
                    SwitchModuleInfo(this.ModuleInfo3, rangeInfo.SelectIndex);
                    break;

                case 4:
                    SwitchModuleInfo(this.ModuleInfo4, rangeInfo.SelectIndex);
                    break;

                case 5:
                    SwitchModuleInfo(this.ModuleInfo5, rangeInfo.SelectIndex);
                    break;
            }
        }

        /// <summary>
        /// Under the instance monitor, sends the module Id and the new index as strings, then
        /// updates the listed entry on the same channel in place from the module returned.
        /// </summary>
        private void SwitchModuleInfo(ModuleInfo moduleInfo, int selectIndex)
        {
            Monitor.Enter(this);

            NngSetUpParameters commModel = new NngSetUpParameters();
            commModel.Parameters.Add("Id", moduleInfo.Id);
            commModel.Parameters.Add("SelectIndex", selectIndex.ToString());
            NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SwitchRange, commModel);

            NngModuleInfo nngModule = commMsg.GetNngModel<NngModuleInfo>();
            // Matched by channel name rather than Id, unlike RefreshModuleInfoById.
            int moduleIndex = _ModuleInfoList.FindIndex(m => m != null && m.ChannelName == moduleInfo.ChannelName);
            RefreshModuleInfo(_ModuleInfoList[moduleIndex], nngModule);

            Monitor.Exit(this);
        }
        #endregion

        #region Application setting

        /// <summary>
        /// Opens the applications dialog. Its result is not used here.
        /// </summary>
        public override void AppSettings()
        {
            ZALVOTRA.Views.ApplicationsViewModel model = new ZALVOTRA.Views.ApplicationsViewModel();
            bool? visualizeResult = _uiVisualizer.ShowDialog("ApplicationsWindow", model);
        }
        #endregion

        #region Local refresh operation

        /// <summary>
        /// Rebuilds each row's short Name from the given resources by Tag, as the translated word
        /// plus colon. Peel and other tags keep their Name, and FullName is not changed.
        /// </summary>
        private void RefreshModuleExtendInfo(LanguageResource rd, ModuleInfo module)
        {
            for (int i = 0; i < module.ExtendInfoList.Count; i++)
            {
                switch (module.ExtendInfoList[i].Tag)
                {
                    case "PressureChangeRate":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "TemperatureChangeRate":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "HumidityChangeRate":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Pressure":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Temperature":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Humidity":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Min":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Max":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Avg":
                        module.ExtendInfoList[i].Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() });
                        break;
                }
            }
        }

        /// <summary>
        /// async void: the caller continues as soon as the Task.Run below is started. The request
        /// carries the module's identity and Channel, with ModuleParameters replaced by a new
        /// object, and only the fields for settingType are filled in.
        /// </summary>
        private async void SendModuleSettingInfo(ModuleInfo moduleInfo, NngModuleSettingType settingType)
        {
            var rd = LanguageHelper.LanguageResource;

            await Task.Run(() =>
            {
                NngModuleInfo requestNngModel = new NngModuleInfo();
                requestNngModel.Id = moduleInfo.Id;
                requestNngModel.Name = moduleInfo.ChannelName;
                requestNngModel.PortName = moduleInfo.PortName;
                requestNngModel.MType = moduleInfo.MeasureType;
                requestNngModel.Channel = moduleInfo.Channel;
                requestNngModel.Channel.ModuleParameters = new NngModuleParameters();
                requestNngModel.ModuleSettingType = settingType;



                // EnableZero sends only the identity and the setting type. Each other case copies
                // one setting group back from the text shown in the slot.
                switch (settingType)
                {
                    case NngModuleSettingType.EnableZero:
                        break;

                    case NngModuleSettingType.PressureType:
                        requestNngModel.Channel.FunctionalItems[requestNngModel.Channel.selectIndex].Range.PType = moduleInfo.PressureType;
                        break;

                    case NngModuleSettingType.SetUpUnitID:
                        requestNngModel.Channel.FunctionalItems[requestNngModel.Channel.selectIndex].Range.UnitId = moduleInfo.UnitId;
                        requestNngModel.Channel.FunctionalItems[requestNngModel.Channel.selectIndex].Range.Unit = moduleInfo.MeasureUnit;
                        break;

                    case NngModuleSettingType.Digits:
                        // CurrentResolving holds plain digits, such as "6", which parses to 6.
                        requestNngModel.Channel.FunctionalItems[requestNngModel.Channel.selectIndex].Range.Digits = int.Parse(moduleInfo.CurrentResolving);
                        break;

                    case NngModuleSettingType.ReadRate:
                        requestNngModel.Channel.ModuleParameters.ReadRate = int.Parse(moduleInfo.Rate);
                        break;

                    case NngModuleSettingType.Filter:
                        requestNngModel.Channel.ModuleParameters.Filter = new NngFilter();
                        requestNngModel.Channel.ModuleParameters.Filter.Enable = moduleInfo.Filtering.IsEnable;
                        if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.FirstOrderFiltering)
                            requestNngModel.Channel.ModuleParameters.Filter.FilterType = NngFilterType.FirstOrder;
                        else if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.AverageFiltering)
                            requestNngModel.Channel.ModuleParameters.Filter.FilterType = NngFilterType.Average;
                        // The filter coefficient is stored without a suffix, so it is parsed as it
                        // is.
                        requestNngModel.Channel.ModuleParameters.Filter.FirstOrderFilterFactor = double.Parse(moduleInfo.Filtering.FilterCoefficient);
                        // Removes every "s" and trims. For example, "3 s" becomes "3", which
                        // matches the suffix added when the module was loaded.
                        requestNngModel.Channel.ModuleParameters.Filter.FilterTime = int.Parse(moduleInfo.Filtering.FilterSamplingTime.Replace("s", "").Trim());
                        break;

                    case NngModuleSettingType.Stability:
                        requestNngModel.Channel.ModuleParameters.Stability = new NngStability();
                        requestNngModel.Channel.ModuleParameters.Stability.Enable = moduleInfo.StabilityJudgment.IsEnable;
                        requestNngModel.Channel.ModuleParameters.Stability.IsStabilityValueInPercent = moduleInfo.StabilityJudgment.CurrentStabilitySetting == StabilitySetting.RelativeError ? true : false;
                        requestNngModel.Channel.ModuleParameters.Stability.StabilityValueInPercent = moduleInfo.StabilityJudgment.StabilityValueInPercent;
                        requestNngModel.Channel.ModuleParameters.Stability.StabilityValue = moduleInfo.StabilityJudgment.StabilityValue;
                        requestNngModel.Channel.ModuleParameters.Stability.StabilityTime = int.Parse(moduleInfo.StabilityJudgment.StabilityTime.Replace("s", "").Trim());
                        break;

                    case NngModuleSettingType.Tare:
                        requestNngModel.Channel.ModuleParameters.Tare = new NngTare();
                        requestNngModel.Channel.ModuleParameters.Tare.Enable = moduleInfo.Tare.IsEnable;
                        // Strips the stored tare unit name. For example, "1.5 kPa" with unit "kPa"
                        // becomes "1.5".
                        requestNngModel.Channel.ModuleParameters.Tare.TareValue = double.Parse(moduleInfo.Tare.PeelValue.Replace(moduleInfo.Tare._PeelUnit, "").Trim());
                        break;

                    case NngModuleSettingType.HeightCorrection:
                        requestNngModel.Channel.ModuleParameters.HeightCorrection = new NngHeightCorrection();
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.Enable = moduleInfo.HeadHeightCorrection.IsEnable;
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.IsMetric = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ? true : false;
                        // The enum's integer value 0 selects the cm, kg/m³ and m/s² suffixes, and
                        // any other value selects in, lb/ft³ and ft/s². IsMetric above is set by
                        // comparison with MetricSystem instead.
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.Height = (int)moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == 0 ? double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("cm", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("in", "").Trim());
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.Density = (int)moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == 0 ? double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("kg/m³", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("lb/ft³", "").Trim());
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.Gravity = (int)moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == 0 ? double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("m/s²", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("ft/s²", "").Trim());
                        // Temperature strips TemperatureUnit, while loading appended
                        // TemperatureUnitText, so the two need to hold the same text for the parse
                        // to work.
                        requestNngModel.Channel.ModuleParameters.HeightCorrection.Temperature = double.Parse(moduleInfo.HeadHeightCorrection.Temperature.Replace(moduleInfo.HeadHeightCorrection.TemperatureUnit, "").Trim());
                        break;
                }

                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.ModuleSettingInfo, requestNngModel);
                NngModuleInfo nngModuleInfo = commMsg.GetNngModel<NngModuleInfo>();

                // Only a failed reply is reported, with a "Save" + "Failed" tip shown through the
                // dispatcher. A successful save shows nothing.
                if (!nngModuleInfo.IsOK)
                {
                    DispatcherInvoke(async () =>
                    {
                        await PrinoToMessageDialog.ShowDialogSucceed(this, CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Failed"].ToString() }), rd["Tip"].ToString(), 0, MessageDialogButton.OK, null, true);
                    });
                }
            });
        }


        /// <summary>
        /// Toggles one channel under lockShow, and only when connected. A shown, listed channel is
        /// removed, its Id is kept and the remaining slots move up. A hidden channel with a kept Id
        /// is fetched by that Id and inserted again in channel order. Afterwards, if no enabled
        /// channel is shown, the count becomes -1.
        /// </summary>
        private void ShowChannel(string param)
        {
            lock (lockShow)
            {
                if (!Nng.NngClient.Entity.IsInitialize) return;

                // -1 means every enabled channel is hidden and the list is empty. It is reset to 0
                // so the later ++ gives 1, for example when CH1 is shown again.
                if (CurrentModuleCount == -1) 
                    CurrentModuleCount = this._ModuleInfoList.Count;


                switch (param)
                {
                    case "1":
                        // A shown channel with no listed module, for example one with no module,
                        // changes nothing.
                        if (IsShowCH1)
                        {
                            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, "CH1"));

                            if (existModuleInfo != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    MeasureMarkList.Clear();
                                });

                                // The Id is kept before removal so showing the channel again can
                                // fetch the same module.
                                this._ModuleIdCh1 = existModuleInfo.Id;

                                this._ModuleInfoList.Remove(existModuleInfo);
                                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                                {
                                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                                }
                                this.CurrentModuleCount--;

                                // IsEnableCH1 stays true, so the channel now counts as "enabled
                                // but hidden" for the -1 test below.
                                IsShowCH1 = false;
                            }
                        }
                        else
                        {
                            // An empty kept Id means nothing was hidden from this channel, and the
                            // press does nothing.
                            if (_ModuleIdCh1 != string.Empty)
                            {
                                NngSetUpParameters model = new NngSetUpParameters();
                                model.Parameters.Add("Id", _ModuleIdCh1);
                                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                                // Inserted by channel order, so a channel shown again goes back to
                                // its place among the others, not to the end.
                                NngModuleInfo module = commMsg.GetNngModel<NngModuleInfo>();
                                RefreshModuleInfo(module);
                                CurrentModuleCount++;

                                IsShowCH1 = true;

                                this._ModuleIdCh1 = string.Empty;
                            }
                        }
                        break;

                    case "2":
                        if (IsShowCH2)
                        {
                            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, "CH2"));
                            if (existModuleInfo != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    MeasureMarkList.Clear();
                                });

                                this._ModuleIdCh2 = existModuleInfo.Id;

                                this._ModuleInfoList.Remove(existModuleInfo);
                                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                                {
                                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                                }
                                this.CurrentModuleCount--;

                                IsShowCH2 = false;
                            }
                        }
                        else
                        {
                            if (this._ModuleIdCh2 != string.Empty)
                            {
                                NngSetUpParameters model = new NngSetUpParameters();
                                model.Parameters.Add("Id", _ModuleIdCh2);
                                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                                NngModuleInfo module = commMsg.GetNngModel<NngModuleInfo>();
                                RefreshModuleInfo(module);
                                CurrentModuleCount++;

                                IsShowCH2 = true;

                                this._ModuleIdCh2 = string.Empty;
                            }
                        }
                        break;

                    case "3":
                        if (IsShowCH3)
                        {
                            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, "CH3"));
                            if (existModuleInfo != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    MeasureMarkList.Clear();
                                });

                                this._ModuleIdCh3 = existModuleInfo.Id;

                                this._ModuleInfoList.Remove(existModuleInfo);
                                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                                {
                                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                                }
                                this.CurrentModuleCount--;

                                IsShowCH3 = false;
                            }
                        }
                        else
                        {
                            if (this._ModuleIdCh3 != string.Empty)
                            {
                                NngSetUpParameters model = new NngSetUpParameters();
                                model.Parameters.Add("Id", _ModuleIdCh3);
                                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                                NngModuleInfo module = commMsg.GetNngModel<NngModuleInfo>();
                                RefreshModuleInfo(module);
                                CurrentModuleCount++;

                                IsShowCH3 = true;

                                this._ModuleIdCh3 = string.Empty;
                            }
                        }
                        break;

                    case "4":
                        if (IsShowCH4)
                        {
                            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, "CH4"));
                            if (existModuleInfo != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    MeasureMarkList.Clear();
                                });

                                this._ModuleIdCh4 = existModuleInfo.Id;

                                this._ModuleInfoList.Remove(existModuleInfo);
                                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                                {
                                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                                }
                                this.CurrentModuleCount--;

                                IsShowCH4 = false;
                            }
                        }
                        else
                        {
                            if (this._ModuleIdCh4 != string.Empty)
                            {
                                NngSetUpParameters model = new NngSetUpParameters();
                                model.Parameters.Add("Id", _ModuleIdCh4);
                                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                                NngModuleInfo module = commMsg.GetNngModel<NngModuleInfo>();
                                RefreshModuleInfo(module);
                                CurrentModuleCount++;

                                IsShowCH4 = true;

                                this._ModuleIdCh4 = string.Empty;
                            }
                        }
                        break;

                    case "5":
                        if (IsShowCH5)
                        {
                            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, "CH5"));
                            if (existModuleInfo != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    MeasureMarkList.Clear();
                                });

                                this._ModuleIdCh5 = existModuleInfo.Id;

                                this._ModuleInfoList.Remove(existModuleInfo);
                                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                                {
                                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                                }
                                this.CurrentModuleCount--;

                                IsShowCH5 = false;
                            }
                        }
                        else
                        {
                            if (this._ModuleIdCh5 != string.Empty)
                            {
                                NngSetUpParameters model = new NngSetUpParameters();
                                model.Parameters.Add("Id", _ModuleIdCh5);
                                NngCommMsg commMsg = Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, model);

                                NngModuleInfo module = commMsg.GetNngModel<NngModuleInfo>();
                                RefreshModuleInfo(module);
                                CurrentModuleCount++;

                                IsShowCH5 = true;

                                this._ModuleIdCh5 = string.Empty;
                            }
                        }
                        break;
                }

                // Same test as in ModuleOnOrOff. For example, with only CH1 and CH2 listed, hiding
                // both leaves them enabled but not shown, so the layout count becomes -1.
                if ((this.IsEnableCH1 && this.IsShowCH1 == false || !this.IsEnableCH1) && (this.IsEnableCH2 && this.IsShowCH2 == false || !this.IsEnableCH2) && (this.IsEnableCH3 && this.IsShowCH3 == false || !this.IsEnableCH3) && (this.IsEnableCH4 && this.IsShowCH4 == false || !this.IsEnableCH4) && (this.IsEnableCH5 && this.IsShowCH5 == false || !this.IsEnableCH5))
                {
                    CurrentModuleCount = -1;
                }
            }
        }

        /// <summary>
        /// The hide step of ShowChannel, used after a reload: it removes the listed module on
        /// channelName, keeps its Id, renumbers the rest and lowers the count. IsShowCHn and
        /// lockShow are left as they are, and an unlisted channel changes nothing.
        /// </summary>
        private void RefreshChannelShow(string channelName)
        {
            ModuleInfo existModuleInfo = this._ModuleInfoList.Find(m => m != null && string.Equals(m.ChannelName, channelName));
            if (existModuleInfo != null)
            {
                DispatcherInvoke(() =>
                {
                    MeasureMarkList.Clear();
                });

                // Only the matching channel's kept Id is replaced. Other names store nothing but
                // the module is still removed.
                if (string.Equals(channelName, "CH1"))
                    _ModuleIdCh1 = existModuleInfo.Id;
                else if (string.Equals(channelName, "CH2"))
                    _ModuleIdCh2 = existModuleInfo.Id;
                else if (string.Equals(channelName, "CH3"))
                    _ModuleIdCh3 = existModuleInfo.Id;
                else if (string.Equals(channelName, "CH4"))
                    _ModuleIdCh4 = existModuleInfo.Id;
                else if (string.Equals(channelName, "CH5"))
                    _ModuleIdCh5 = existModuleInfo.Id;

                this._ModuleInfoList.Remove(existModuleInfo);
                for (int i = 0; i < this._ModuleInfoList.Count; i++)
                {
                    RefreshModuleInfo(i + 1, this._ModuleInfoList[i]);
                }
                this.CurrentModuleCount--;
            }
        }
        #endregion

        /// <summary>
        /// Opens the control center with the current lock state. On OK, the chosen lock state goes
        /// to the shared definition and, when connected, to the service. Turning the lock on while
        /// no lock window is open creates the lock view model and shows the lock window through the
        /// dispatcher.
        /// </summary>
        public override void ControlCenter()
        {
            ControlCenterViewModel model = new ControlCenterViewModel(true, IsLockScreen);

            bool? visualizeResult = _uiVisualizer.ShowDialog("ControlCenterWindow", model);

            if (visualizeResult.HasValue && visualizeResult.Value)
            {
                // Writing the shared flag may raise ScreenLockChange, which also checks
                // IsLockScreen and lockscreenVM before it opens a window.
                NngModelDefine.Entity.IsScreenLock = model.IsLockScreen;

                if (Nng.NngClient.Entity.IsInitialize) Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetScreenLock, new NngScreenLock { IsLocked = model.IsLockScreen });

                // A lock window opens only when it was off, none is open and the lock was
                // requested. Turning the lock off here does not close an open lock window.
                if (!IsLockScreen && lockscreenVM == null && model.IsLockScreen)
                {
                    IsLockScreen = model.IsLockScreen;
                    lockscreenVM = new LockScreenViewModel();
                    DispatcherInvoke(() =>
                    {
                        bool? lockResult = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
                        if (lockResult.HasValue && lockResult.Value)
                        {
                            if (Nng.NngClient.Entity.IsInitialize) Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetScreenLock, new NngScreenLock { IsLocked = false });
                            IsLockScreen = false;
                            lockscreenVM = null;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Handles lock changes from the shared definition. Locking while unlocked creates the lock
        /// view model and shows the window. Unlocking while locked asks the open window to close
        /// with a true result and drops its view model. Any other combination is ignored.
        /// </summary>
        private void ScreenLockChange(bool isLock)
        {
            if (isLock && !IsLockScreen)
            {
                // IsLockScreen is taken from the shared definition, not from isLock, so both
                // always agree after this call.
                IsLockScreen = NngModelDefine.Entity.IsScreenLock;
                lockscreenVM = new LockScreenViewModel();
                // The handler returns right away. A pool task queues the modal lock window to the
                // UI thread through the dispatcher.
                Task.Run(() =>
                {
                    DispatcherInvoke(ShowLockScreenOnChange);
                });
            }
            else if (!isLock && IsLockScreen)
            {
                IsLockScreen = NngModelDefine.Entity.IsScreenLock;
                // The null-conditional call covers a view model already cleared by a lock window
                // that returned true.
                lockscreenVM?.RaiseCloseRequest(true);
                lockscreenVM = null;
            }
        }

        /// <summary>
        /// Shows the modal lock window on lockscreenVM. A true result tells a connected service the
        /// screen is unlocked and clears the local lock state. Any other result leaves IsLockScreen
        /// true and the view model in place.
        /// </summary>
        private void ShowLockScreenOnStartup()
        {
            bool? visualizeResult = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
            if (visualizeResult.HasValue && visualizeResult.Value)
            {
                if (Nng.NngClient.Entity.IsInitialize) Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetScreenLock, new NngScreenLock { IsLocked = false });
                IsLockScreen = false;
                lockscreenVM = null;
            }
        }

        /// <summary>
        /// Same steps as ShowLockScreenOnStartup, on the same lockscreenVM.
        /// </summary>
        private void ShowLockScreen()
        {
            bool? visualizeResult = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
            if (visualizeResult.HasValue && visualizeResult.Value)
            {
                if (Nng.NngClient.Entity.IsInitialize) Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetScreenLock, new NngScreenLock { IsLocked = false });
                IsLockScreen = false;
                lockscreenVM = null;
            }
        }

        /// <summary>
        /// Same steps as ShowLockScreenOnStartup. It is the one ScreenLockChange dispatches when
        /// the shared lock state turns on.
        /// </summary>
        private void ShowLockScreenOnChange()
        {
            bool? visualizeResult = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
            if (visualizeResult.HasValue && visualizeResult.Value)
            {
                if (Nng.NngClient.Entity.IsInitialize) Nng.NngClient.Entity.ReqSendAndyRecv(MethodName.SetScreenLock, new NngScreenLock { IsLocked = false });
                IsLockScreen = false;
                lockscreenVM = null;
            }
        }
    }
}
