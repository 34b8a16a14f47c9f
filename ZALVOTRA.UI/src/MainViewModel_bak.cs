/*
 * Drives a five-channel measurement-module window. The constructor starts a background loop that
 * connects through Entity and fills ModuleInfoList: with placeholder entries while the backend is
 * unavailable, and with up to five backend modules once it answers. When the system reports itself
 * initialized, the loop starts a subscription receive loop, hooks the screen-lock and language
 * events and stops. UI commands open dialogs, send requests through Entity.ReqSendAndyRecv and
 * refresh entries in place. The per-channel flags (CHnIsP, IsEnableCHn, IsShowCHn) and the
 * _ModuleIdChN fields track each channel's type, availability and hidden state. Changes to
 * ModuleInfoList go through DispatcherInvoke, and the lockShow lock and a monitor on this instance
 * order the concurrent paths.
 */
using PrinoTo.Framework.MVVM;
using PrinoTo.Framework;
using PrinoTo.Framework.Resources;
using PrinoTo.Util;
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;
using Nng.NngClient;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selbera.Log;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;
using ZALVOTRA.ViewModels;
using ZALVOTRA.Models;
using ModelEntity = NngInteractiveFramework.NngModelDefine.Entity;
using PrinoTo.MaterialDesignThemesBase;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.MasterStyle;

namespace ZALVOTRA
{
    /// <summary>
    /// Window view model for the main screen; SystemSettings, AppSettings and ControlCenter
    /// override the base window's actions, and everything else is reached through the commands or
    /// the background loops started by the constructor.
    /// </summary>
    public class MainViewModel_bak : WindowViewModelBase
    {
        /// <summary>
        /// Static lock, so it is shared by every instance of this class. ShowChannel and the
        /// unknown-module branch of AnalysisLiveData both take it, so hiding or restoring a channel
        /// can't interleave with re-adding that channel's module from a live sample.
        /// </summary>
        private static object lockShow = new object();

        #region 属性

        /// <summary>
        /// 模块信息列表
        /// </summary>
        public ObservableCollection<ModuleInfo> ModuleInfoList
        {
            get { return _ModuleInfoList; }
            // Entries are kept ordered by ModuleId (see InsertModuleInfo) and capped at five by
            // the code that adds them; the code here changes the collection through Clear, Add,
            // Insert and Remove rather than replacing it, so bindings keep the same instance.
            set { this.SetPropertyValue(ref _ModuleInfoList, value, () => ModuleInfoList); }
        }

        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool IsTopmost
        {
            get { return _IsTopmost; }
            // Set back to false by the connection loop once the backend has finished initializing;
            // nothing else here sets it.
            set { this.SetPropertyValue(ref _IsTopmost, value, () => IsTopmost); }
        }

        /// <summary>
        /// 是否显示锁屏界面
        /// </summary>
        private bool _IsLockScreen;

        /// <summary>
        /// 是否显示锁屏界面
        /// </summary>
        public bool IsLockScreen
        {
            get { return _IsLockScreen; }
            // Together with lockscreenVM this records whether a lock dialog is already up;
            // BuildConnectionAndWorking, ControlCenter and ScreenLockChange only open a new
            // LockScreenWindow while this is false.
            set { this.SetPropertyValue(ref _IsLockScreen, value, () => IsLockScreen); }
        }

        /// <summary>
        /// 通道1 是否是压力模块
        /// </summary>
        public bool CH1IsP
        {
            get { return _CH1IsP; }
            // Written by GetModuleInfo: true for a LimitedPPM module on CH1, false for
            // LimitedTemprature or THec; starts true so the placeholder layout shows pressure.
            // CH2IsP to CH5IsP follow the same rule for their channels.
            set { this.SetPropertyValue(ref _CH1IsP, value, () => CH1IsP); }
        }

        /// <summary>
        /// 通道2 是否是压力模块
        /// </summary>
        public bool CH2IsP
        {
            get { return _CH2IsP; }
            set { this.SetPropertyValue(ref _CH2IsP, value, () => CH2IsP); }
        }

        /// <summary>
        /// 通道3 是否是压力模块
        /// </summary>
        public bool CH3IsP
        {
            get { return _CH3IsP; }
            set { this.SetPropertyValue(ref _CH3IsP, value, () => CH3IsP); }
        }

        /// <summary>
        /// 通道4 是否是压力模块
        /// </summary>
        public bool CH4IsP
        {
            get { return _CH4IsP; }
            set { this.SetPropertyValue(ref _CH4IsP, value, () => CH4IsP); }
        }

        /// <summary>
        /// 通道5 是否是压力模块
        /// </summary>
        public bool CH5IsP
        {
            get { return _CH5IsP; }
            set { this.SetPropertyValue(ref _CH5IsP, value, () => CH5IsP); }
        }

        /// <summary>
        /// 通道1 是否可用
        /// </summary>
        public bool IsEnableCH1
        {
            get { return _IsEnableCH1; }
            // Becomes true when GetModuleInfo builds an entry for CH1 and false when ModuleOnOrOff
            // sees the CH1 module go offline or move to another channel; starts false until a
            // backend module is seen. The CH2 to CH5 flags behave the same way.
            set { this.SetPropertyValue(ref _IsEnableCH1, value, () => IsEnableCH1); }
        }

        /// <summary>
        /// 通道2 是否可用
        /// </summary>
        public bool IsEnableCH2
        {
            get { return _IsEnableCH2; }
            set { this.SetPropertyValue(ref _IsEnableCH2, value, () => IsEnableCH2); }
        }

        /// <summary>
        /// 通道3 是否可用
        /// </summary>
        public bool IsEnableCH3
        {
            get { return _IsEnableCH3; }
            set { this.SetPropertyValue(ref _IsEnableCH3, value, () => IsEnableCH3); }
        }

        /// <summary>
        /// 通道4 是否可用
        /// </summary>
        public bool IsEnableCH4
        {
            get { return _IsEnableCH4; }
            set { this.SetPropertyValue(ref _IsEnableCH4, value, () => IsEnableCH4); }
        }

        /// <summary>
        /// 通道5 是否可用
        /// </summary>
        public bool IsEnableCH5
        {
            get { return _IsEnableCH5; }
            set { this.SetPropertyValue(ref _IsEnableCH5, value, () => IsEnableCH5); }
        }
        
        /// <summary>
        /// 通道1 是否显示
        /// </summary>
        public bool IsShowCH1
        {
            get { return _IsShowCH1; }
            // False while the user has hidden CH1 through ShowChannel; the hidden module's id is
            // then held in _ModuleIdCh1. AnalysisLiveData does not re-add a module for a channel
            // whose flag is false.
            set { this.SetPropertyValue(ref _IsShowCH1, value, () => IsShowCH1); }
        }

        /// <summary>
        /// 通道2 是否显示
        /// </summary>
        public bool IsShowCH2
        {
            get { return _IsShowCH2; }
            set { this.SetPropertyValue(ref _IsShowCH2, value, () => IsShowCH2); }
        }

        /// <summary>
        /// 通道3 是否显示
        /// </summary>
        public bool IsShowCH3
        {
            get { return _IsShowCH3; }
            set { this.SetPropertyValue(ref _IsShowCH3, value, () => IsShowCH3); }
        }

        /// <summary>
        /// 通道4 是否显示
        /// </summary>
        public bool IsShowCH4
        {
            get { return _IsShowCH4; }
            set { this.SetPropertyValue(ref _IsShowCH4, value, () => IsShowCH4); }
        }

        /// <summary>
        /// 通道5 是否显示
        /// </summary>
        public bool IsShowCH5
        {
            get { return _IsShowCH5; }
            set { this.SetPropertyValue(ref _IsShowCH5, value, () => IsShowCH5); }
        }

        #endregion

        #region -- Command --

        /// <summary>
        /// 设置模块控制模式命令
        /// </summary>
		public DelegateCommand<int> ControlModelCommand { get; set; }

        /// <summary>
        /// 模块设置命令
        /// </summary>
        public DelegateCommand<int> ModuleSettingCommand { get; set; }

        /// <summary>
        /// 去皮命令
        /// </summary>
		public DelegateCommand<int> ZeroClearingCommand { get; set; }

        /// <summary>
        ///添加展示数据命令
        /// </summary>
		public DelegateCommand<int> AddExtendInfoCommand { get; set; }

        /// <summary>
        /// 选择单位命令
        /// </summary>
		public DelegateCommand<int> SelectUnitCommand { get; set; }

        /// <summary>
        /// 切换量程命令
        /// </summary>
		public DelegateCommand<ModuleRangeInfo> SwitchRangeCommand { get; set; }

        /// <summary>
        ///  打开/关闭模块通道
        /// </summary>
		public DelegateCommand<string> ShowChannelCommand { get; set; }

        #endregion


        /// <summary>
        /// 锁屏界面
        /// </summary>
        private LockScreenViewModel lockscreenVM = null;

        #region 变量

        /// <summary>
        /// 模块ID
        /// </summary>
        private string _ModuleIdCh1 = string.Empty;
        /// <summary>
        /// Each of these holds the id of the module hidden on its channel by ShowChannel, and is
        /// emptied again when the channel is shown. An empty string means there is nothing to
        /// restore. ModuleOnOrOff compares the id of a module that went offline against them.
        /// </summary>
        private string _ModuleIdCh2 = string.Empty;
        private string _ModuleIdCh3 = string.Empty;
        private string _ModuleIdCh4 = string.Empty;
        private string _ModuleIdCh5 = string.Empty;
        /// <summary>
        /// 模块信息列表
        /// </summary>
        private ObservableCollection<ModuleInfo> _ModuleInfoList = new ObservableCollection<ModuleInfo>();
        /// <summary>
        /// 是否置顶
        /// </summary>
        private bool _IsTopmost = false;

        /// <summary>
        /// 通道1 是否是压力模块
        /// </summary>
        private bool _CH1IsP = true;
        /// <summary>
        /// 通道2 是否是压力模块
        /// </summary>
        private bool _CH2IsP = true;
        /// <summary>
        /// 通道3 是否是压力模块
        /// </summary>
        private bool _CH3IsP = true;
        /// <summary>
        /// 通道4 是否是压力模块
        /// </summary>
        private bool _CH4IsP = true;
        /// <summary>
        /// 通道5 是否是压力模块
        /// </summary>
        private bool _CH5IsP = true;

        /// <summary>
        /// 通道1 是否可用
        /// </summary>
        private bool _IsEnableCH1 = false;
        /// <summary>
        /// 通道2 是否可用
        /// </summary>
        private bool _IsEnableCH2 = false;
        /// <summary>
        /// 通道3 是否可用
        /// </summary>
        private bool _IsEnableCH3 = false;
        /// <summary>
        /// 通道4 是否可用
        /// </summary>
        private bool _IsEnableCH4 = false;
        /// <summary>
        /// 通道5 是否可用
        /// </summary>
        private bool _IsEnableCH5 = false;

        /// <summary>
        /// 通道1 是否显示
        /// </summary>
        private bool _IsShowCH1 = true;
        /// <summary>
        /// 通道2 是否显示
        /// </summary>
        private bool _IsShowCH2 = true;
        /// <summary>
        /// 通道3 是否显示
        /// </summary>
        private bool _IsShowCH3 = true;
        /// <summary>
        /// 通道4 是否显示
        /// </summary>
        private bool _IsShowCH4 = true;
        /// <summary>
        /// 通道5 是否显示
        /// </summary>
        private bool _IsShowCH5 = true;

        #endregion

        /// <summary>
        /// Creates the commands first and starts the connection loop last; that loop runs on a
        /// Task, so construction returns before any backend contact and the commands must cope with
        /// a list that still holds placeholders.
        /// </summary>
        public MainViewModel_bak()
        {
            // The int commands take a ModuleId (1 to 5) and find their entry with FirstOrDefault
            // on ModuleId; ShowChannelCommand takes the channel number as a string "1" to "5";
            // SwitchRangeCommand takes a ModuleRangeInfo carrying both the ModuleId and the range
            // index.
            ControlModelCommand = new DelegateCommand<int>(EditControlModel);
            ModuleSettingCommand = new DelegateCommand<int>(ModuleSetting);
            ZeroClearingCommand = new DelegateCommand<int>(ZeroClearing);
            AddExtendInfoCommand = new DelegateCommand<int>(AddExtendInfo);
            SelectUnitCommand = new DelegateCommand<int>(SelectUnit);
            SwitchRangeCommand = new DelegateCommand<ModuleRangeInfo>(SwitchRange);
            ShowChannelCommand = new DelegateCommand<string>(ShowChannel);

            // Must run after the commands exist, because the loop may fill ModuleInfoList straight
            // away through the dispatcher.
            BuildConnectionAndWorking();
        }

        /// <summary>
        /// 建立连接，并工作
        /// </summary>
        private void BuildConnectionAndWorking()
        {
            // The whole setup runs on a thread-pool task. Each pass either tries InitNng and
            // sleeps 500 ms, or, once connected, reloads the module list, waits for system
            // initialization, does the one-time setup and leaves the loop. A failed module query
            // or an uninitialized system restarts the pass after one second, so the list keeps
            // being refreshed while the loop waits.
            Task.Run(() =>
            {
                // Without a connection at start-up, the five placeholder entries are shown at
                // once, so the window isn't empty while InitNng keeps retrying.
                if (!Entity.IsInitialize)
                {
                    DispatcherInvoke(() =>
                    {
                        RefreshParamInfo();
                    });
                }
                while (true)
                {
                    #region 建立连接

                    //建立连接
                    if (!Entity.IsInitialize)
                    {
                        // Only attempted while IsInitialize is false; the pass then ends with the
                        // 500 ms sleep at the bottom of the loop and checks IsInitialize again.
                        Entity.InitNng();
                    }
                    else
                    {
                        #endregion

                        //刷新模块列表
                        NngModuleInfos nngModuleInfoList = Entity.ReqSendAndyRecv(MethodName.GetModuleInfos).GetNngModel<NngModuleInfos>();
                        // A null reply model and a reply with IsOK false are handled alike: the
                        // list goes back to placeholders and the query is retried after one
                        // second.
                        if (nngModuleInfoList == null || !nngModuleInfoList.IsOK)
                        {
                            DispatcherInvoke(() =>
                            {
                                // Clearing before RefreshParamInfo matters because
                                // RefreshParamInfo only appends; without the Clear each failed
                                // pass would add another five placeholders.
                                ModuleInfoList.Clear();
                                RefreshParamInfo();
                            });
                            Thread.Sleep(1000);
                            continue;
                        }
                        else
                        {
                            DispatcherInvoke(() =>
                            {
                                ModuleInfoList.Clear();
                                // At most five modules are shown, one per channel slot; for
                                // example, with seven infos only the first five in reply order are
                                // turned into entries and the rest are ignored.
                                int count = nngModuleInfoList.Infos.Count > 5 ? 5 : nngModuleInfoList.Infos.Count;
                                for (int i = 0; i < count; i++)
                                {
                                    ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfoList.Infos[i]);
                                    // GetModuleInfo runs here on the UI thread, derives ModuleId
                                    // from the channel name (CH1 to CH5 give 1 to 5) and sets that
                                    // channel's enable and pressure flags; InsertModuleInfo then
                                    // places the entry by ModuleId, whatever order the reply used.
                                    InsertModuleInfo(moduleInfo.ModuleId, moduleInfo);
                                }
                            });
                        }

                        #region

                        //获取系统是否完成初始化
                        if (!Entity.GetSystemInitialization())
                        {
                            // The module list has already been reloaded in this pass, so entries
                            // stay current while the backend finishes initializing; the one-time
                            // setup below only runs after this check passes.
                            Thread.Sleep(1000);
                            continue;
                        }

                        //实时监听模块状态
                        GetLiveData();

                        // GetLiveData has just started its own endless receive loop, and since
                        // this block ends with break it is started only once per connection loop.
                        // The lock check below handles a screen that is already locked when the
                        // setup finishes.
                        IsTopmost = false;
                        //是否显示锁屏界面
                        if (ModelEntity.IsScreenLock && !IsLockScreen && lockscreenVM == null)
                        {
                            // IsLockScreen and lockscreenVM are set before the dialog is
                            // dispatched, so a ScreenLockChange arriving meanwhile finds
                            // IsLockScreen true and doesn't open a second dialog. A dialog result
                            // of true means the user unlocked: the backend is told IsLocked false,
                            // if connected, and both fields are cleared. Any other result leaves
                            // them set.
                            IsLockScreen = ModelEntity.IsScreenLock;
                            lockscreenVM = new LockScreenViewModel();
                            DispatcherInvoke(() =>
                            {
                                bool? result = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
                                if (result.HasValue && result.Value)
                                {
                                    if (Entity.IsInitialize)
                                        Entity.ReqSendAndyRecv(MethodName.ScreenLock, new NngScreenLock()
                                        {
                                            IsLocked = false
                                        });
                                    IsLockScreen = false;
                                    lockscreenVM = null;
                                }
                            });
                        }

                        //事件委托
                        ModelEntity.ScreenLockChange += ScreenLockChange;
                        // Both handlers are attached here, after system initialization, and only
                        // once because the loop breaks afterwards; lock changes raised before this
                        // point don't reach ScreenLockChange.
                        ModelEntity.SystemLanguageChange += LanguageHelper.SystemLanguageChange;

                        //关闭MCGS
                        NngBoolModel nngBool = new NngBoolModel()
                        {
                            boolValue = false
                        };
                        // Sent once after initialization with boolValue false; the reply is not
                        // inspected, so a refusal goes unnoticed here.
                        Entity.ReqSendAndyRecv(MethodName.ControlMCGS, nngBool);

                        #endregion

                        // Ends the setup task for good; after this nothing in this loop retries
                        // the connection or reloads the module list.
                        break;
                    }
                    // Only the InitNng branch reaches this sleep; the connected branch always
                    // leaves the pass through continue or break.
                    Thread.Sleep(500);

                }

            });

        }


        /// <summary>
        /// 获取实时数据
        /// </summary>
        private void GetLiveData()
        {
            // Runs for the life of the process on a thread-pool task. Each message from
            // Entity.SubRecv is handed to SubDoWork on this same background thread, never on the
            // UI thread.
            Task.Run(new Func<Task>(() =>
            {
                while (true)
                {
                    try
                    {
                        NngPubSubCommMsg pubSubMsg = Entity.SubRecv();
                        SubDoWork(pubSubMsg);
                    }
                    catch (Exception ex)
                    {
                        // The full exception text is traced, and the 500 ms pause stops a receive
                        // call that keeps failing from spinning the loop at full speed; the loop
                        // itself never exits.
                        LogHelper.Trace(ex.ToString());
                        Thread.Sleep(500);
                    }
                }
            }));
        }

        /// <summary>
        /// 处理接收数据
        /// </summary>
        /// <param name="commMsg"></param>
        private void SubDoWork(NngPubSubCommMsg commMsg)
        {
            // Runs on the GetLiveData thread, so any handling that touches ModuleInfoList or bound
            // properties has to go through DispatcherInvoke, as the other background paths here
            // do.
            Topic topic = commMsg.GetTopic();
        }

        /// <summary>
        /// 模块上下线
        /// </summary>
        /// <param name="moduleInfo"></param>
        private void ModuleOnOrOff(NngModuleInfo moduleInfo)
        {
            // Applies a backend module record to the list, keyed by channel name. An online record
            // removes the same module if it is listed under another channel, then either adds a
            // new entry, when the channel is free and fewer than five are listed, or replaces the
            // existing entry for that channel. An offline record removes the channel's entry, or,
            // if none is listed, clears the hidden state of the channel that stored its id.
            if (moduleInfo.IsOnline)
            {
                //如果存在同一个模块所在的通道名字与当前通道名不一致，先移除该模块，再添加
                ModuleInfo newModuleInfo = ModuleInfoList.FirstOrDefault(m => m != null && m.Id == moduleInfo.Id && m.ChannelName != moduleInfo.Name);
                if (newModuleInfo != null)
                {
                    // All five enable flags are cleared, not only the old channel's; only the
                    // channel rebuilt below through GetModuleInfo is enabled again by this call,
                    // and the others become enabled again only when GetModuleInfo next runs for
                    // them.
                    IsEnableCH1 = false;
                    IsEnableCH2 = false;
                    IsEnableCH3 = false;
                    IsEnableCH4 = false;
                    IsEnableCH5 = false;
                    DispatcherInvoke(() =>
                    {
                        ModuleInfoList.Remove(newModuleInfo);
                    });
                }
                ModuleInfo existModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName == moduleInfo.Name);
                // With five entries already listed and none on this channel, nothing is added; for
                // example, a sixth channel name coming online while CH1 to CH5 are all shown is
                // ignored.
                if (existModule == null && ModuleInfoList.Count < 5)
                {
                    LogHelper.Info("online -- channelName: " + moduleInfo.Name + ", time: " + DateTime.Now.ToString("HH:mm:ss.fff"));
                    // In this branch GetModuleInfo runs on the calling thread and sets the channel
                    // flags from there; in the replace branch below it runs inside
                    // DispatcherInvoke.
                    ModuleInfo module = GetModuleInfo(moduleInfo);
                    DispatcherInvoke(() =>
                    {
                        InsertModuleInfo(module.ModuleId, module);
                    });
                }
                else if (existModule != null)
                {
                    // The old entry is removed and a fresh one built from the record, then
                    // reinserted by ModuleId. GetModuleInfo doesn't set ExtendInfoList, so the
                    // display items of the old entry are not carried over.
                    DispatcherInvoke(() =>
                    {
                        ModuleInfoList.Remove(existModule);
                        ModuleInfo module = GetModuleInfo(moduleInfo);
                        InsertModuleInfo(module.ModuleId, module);
                    });
                }
            }
            else
            {
                // Offline records are matched only by channel name; the id in the record is not
                // compared with the listed entry's Id.
                ModuleInfo existModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName == moduleInfo.Name);
                if (existModule != null)
                {
                    LogHelper.Info("outline -- channelName: " + existModule.ChannelName + ", time: " + DateTime.Now.ToString("HH:mm:ss.fff"));
                    DispatcherInvoke(() =>
                    {
                        // The atmospheric-reference module gets a modal notice before its entry is
                        // removed, shown on the UI thread through the same dispatched block.
                        if (existModule.AsSystemATM)
                        {
                            InformationDialog informationDialog = new InformationDialog(LanguageHelper.LanguageResource["Tip"], LanguageHelper.LanguageResource["AtmosphericPressureModuleOffline"], false);
                            informationDialog.ShowDialog();
                        }
                        ModuleInfoList.Remove(existModule);
                    });
                    // A channel name outside CH1 to CH5 clears no enable flag, although the entry
                    // is still removed.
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
                }
                else
                {
                    // The module is not listed because its channel is hidden: the first channel,
                    // in CH1 to CH5 order, whose stored id matches is marked shown again and
                    // disabled. The stored id itself is left as it is.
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
        /// 解析实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void AnalysisLiveData(NngLiveData liveData)
        {
            // Merges one live sample into its entry. The entry must match both the channel name
            // and the module id. Scalar values are copied directly; the display items are rebuilt
            // from the sample's checked items (at most four, ordered by SortIndex) and reconciled
            // with the existing ExtendInfoList in place so bound items are reused. A sample with
            // no matching entry leads to a backend lookup instead.
            LanguageResource rd = LanguageHelper.LanguageResource;

            // Requiring both name and id means a module that moved to another channel doesn't
            // match its old entry and takes the lookup branch below.
            ModuleInfo module = ModuleInfoList.FirstOrDefault(o => o.ChannelName == liveData.Name && o.Id == liveData.Id);
            if (module != null)
            {
                // These assignments run on the calling thread; only the ExtendInfoList work below
                // is dispatched, because it changes an ObservableCollection.
                module.MeasureValue = liveData.ValueText;
                module.MeasureUnit = liveData.UnitText;
                module.MeasureLimit = liveData.RangeText;
                module.PressureType = liveData.PType;
                module.EnableZero = liveData.EnableZero;
                module.UnitId = liveData.UnitID;
                module.AsSystemATM = liveData.AsSystemATM;
                module.EnableSetPType = liveData.EnableSetPType;
                // Only NngPressureType.Absolute gets the "Absolute" text; every other pressure
                // type gets "Gauge".
                module.PressureTypeText = liveData.PType == NngPressureType.Absolute ? rd["Absolute"] : rd["Gauge"];
                module.IsOpenPressureTypeDisplay = liveData.IsPressureTypeDisplayFullName;//单位后面接的绝压还是表压,是否开此显示
                DispatcherInvoke(() =>
                {
                    // Items are taken in the order the backend sends them, and only those with
                    // IsCheck set.
                    List<ExtendInfo> liveExtendInfoList = new List<ExtendInfo>();
                    for (int i = 0; i < liveData.NngExtendInfos.Count; i++)
                    {
                        if (liveData.NngExtendInfos[i].IsCheck)
                        {
                            string tag = "";
                            string name = "";
                            string fullname = "";
                            int sortIndex = 0;
                            // SortIndex fixes the display order: Max 1, Min 2, Avg 3, change rate
                            // 4, Peel 5, temperature 6, humidity 7. An unlisted tag keeps an empty
                            // tag and names and SortIndex 0.
                            switch (liveData.NngExtendInfos[i].Tag)
                            {
                                case ExtendInfoType.ChangeRate:
                                    // The change-rate tag and full name depend on what the module
                                    // measures; for a MeasureType other than these three, tag and
                                    // names stay empty while SortIndex is still 4.
                                    switch (module.MeasureType)
                                    {

                                        case ModuleType.LimitedPPM:
                                            tag = "PressureChangeRate";
                                            name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                            fullname = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                            break;
                                        case ModuleType.LimitedTemprature:
                                            tag = "TemperatureChangeRate";
                                            name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                            fullname = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                            break;
                                        case ModuleType.THec:
                                            tag = "HumidityChangeRate";
                                            name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                                            fullname = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Change"].ToString(), rd["Rate"].ToString() });
                                            break;
                                    }
                                    // Set after the inner switch, so every change-rate item sorts
                                    // at 4 whatever the module type.
                                    sortIndex = 4;
                                    break;
                                case ExtendInfoType.Min:
                                    tag = "Min";
                                    name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Min"].ToString();
                                    sortIndex = 2;
                                    break;
                                case ExtendInfoType.Max:
                                    tag = "Max";
                                    name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Max"].ToString();
                                    sortIndex = 1;
                                    break;
                                case ExtendInfoType.Average:
                                    tag = "Avg";
                                    name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Avg"].ToString();
                                    sortIndex = 3;
                                    break;
                                case ExtendInfoType.Peel:
                                    tag = "Peel";
                                    name = CombineMultiLanguage(new List<string>() { rd["Peel"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Peel"].ToString();
                                    sortIndex = 5;
                                    break;
                                case ExtendInfoType.T:
                                    tag = "Temperature";
                                    name = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Temperature"].ToString();
                                    sortIndex = 6;
                                    break;
                                case ExtendInfoType.H:
                                    tag = "Humidity";
                                    name = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() });
                                    fullname = rd["Humidity"].ToString();
                                    sortIndex = 7;
                                    break;
                            }

                            liveExtendInfoList.Add(new ExtendInfo()
                            {
                                Tag = tag,
                                Name = name,
                                FullName = fullname,
                                Unit = liveData.NngExtendInfos[i].Unit,
                                Value = liveData.NngExtendInfos[i].Value,
                                IsChecked = liveData.NngExtendInfos[i].IsCheck,
                                SortIndex = sortIndex
                            });
                            // This break leaves the for loop, not the switch. For example, with
                            // six checked items the first four in backend order are kept and the
                            // last two dropped, before sorting.
                            if (liveExtendInfoList.Count == 4)
                                break;
                        }
                    }

                    //按照SortIndex排序
                    liveExtendInfoList.Sort(new ExtendInfoCompare
                           ());
                    // Walks backwards so removing index i doesn't shift entries not yet visited.
                    // Entries whose tag is in the live list are updated field by field and given a
                    // border; the rest are removed. Example: existing Max, Min, Avg and live Max,
                    // Avg, change rate leave Max and Avg updated and Min removed; the loop below
                    // then adds the change rate at SortIndex 4, giving Max, Avg, change rate.
                    if (module.ExtendInfoList != null)
                    {
                        for (int i = module.ExtendInfoList.Count - 1; i >= 0; i--)
                        {
                            bool isExist = false;
                            foreach (var item in liveExtendInfoList)
                            {
                                if (module.ExtendInfoList[i].Tag == item.Tag)
                                {
                                    module.ExtendInfoList[i].Name = item.Name;
                                    module.ExtendInfoList[i].FullName = item.FullName;
                                    module.ExtendInfoList[i].Unit = item.Unit;
                                    module.ExtendInfoList[i].Value = item.Value;
                                    module.ExtendInfoList[i].IsChecked = item.IsChecked;
                                    module.ExtendInfoList[i].SortIndex = item.SortIndex;
                                    module.ExtendInfoList[i].IsShowBorder = true;
                                    isExist = true;
                                }
                            }

                            //在ExtendInfoList中存在，但在liveExtendInfoList中不存在，则说明该信息是未选择展示信息
                            if (!isExist)
                            {
                                module.ExtendInfoList.Remove(module.ExtendInfoList[i]);
                            }
                        }

                        //遍历在liveExtendInfoList中存在，但在模块ExtendInfoList中不存在，按照SortIndex插入
                        foreach (var item in liveExtendInfoList)
                        {
                            bool isExist = false;
                            foreach (var item2 in module.ExtendInfoList)
                            {
                                if (item2.Tag == item.Tag)
                                {
                                    isExist = true;
                                }
                            }
                            if (!isExist)
                            {
                                AddExtendInfoBySortIndex(module, item);
                            }
                        }
                    }
                    else
                    {
                        // On first use the sorted live list becomes the entry's collection as it
                        // is.
                        module.ExtendInfoList = new ObservableCollection<ExtendInfo>(liveExtendInfoList);
                    }

                    // The last item, whichever it is, loses its border; matched items were given a
                    // border above, while newly inserted ones keep the value they were created
                    // with.
                    if (module.ExtendInfoList.Count > 0)
                        module.ExtendInfoList[module.ExtendInfoList.Count - 1].IsShowBorder = false;

                });
                // True as soon as at least one display item remains; read after the dispatched
                // block.
                module.IsShowExtendInfos = module.ExtendInfoList.Count > 0 ? true : false;

                // Over-range overrides stability, so there are three states: over-range, stable,
                // and neither, each with its own fixed colour.
                if (liveData.IsOverRange)
                {
                    module.MeasureValueColor = "#A30014";
                }
                else
                {
                    module.MeasureValueColor = liveData.IsStabled ? "#02803C" : "#111111";
                }
            }
            else
            {
                // Runs under lockShow so ShowChannel can't hide or restore a channel halfway
                // through. Exceptions from the request or from ModuleOnOrOff are logged and
                // swallowed, so one bad sample doesn't stop the caller.
                lock (lockShow)
                {
                    try
                    {
                        // && binds tighter than ||, so each pair reads as "name is CHn and CHn is
                        // shown"; a sample for a hidden channel, or for a name outside CH1 to CH5,
                        // triggers no lookup and so doesn't re-add a module the user hid.
                        if (string.Equals(liveData.Name, "CH1") && IsShowCH1 || string.Equals(liveData.Name, "CH2") && IsShowCH2
                     || string.Equals(liveData.Name, "CH3") && IsShowCH3 || string.Equals(liveData.Name, "CH4") && IsShowCH4
                     || string.Equals(liveData.Name, "CH5") && IsShowCH5)
                        {
                            NngIdAndName nngIdAndName = new NngIdAndName();
                            nngIdAndName.Id = liveData.Id;
                            nngIdAndName.Name = liveData.Name;
                            NngCommMsg commMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoByIdAndName, nngIdAndName);

                            NngModuleInfo nngModuleInfo = commMsg.GetNngModel<NngModuleInfo>();
                            // A null model leaves the list untouched; otherwise the record goes
                            // through the same online and offline handling as a status change.
                            if (nngModuleInfo != null)
                            {
                                //重新获取本模块信息
                                ModuleOnOrOff(nngModuleInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 按照 SortIndex 添加展示数据
        /// </summary>
        /// <param name="module"></param>
        /// <param name="extendInfo"></param>
        private void AddExtendInfoBySortIndex(ModuleInfo module, ExtendInfo extendInfo)
        {
            // Inserts before the first item whose SortIndex is at least the new one, so an equal
            // SortIndex goes ahead of the existing item; if every SortIndex is smaller it appends.
            // Example: Max 1, Min 2, Peel 5 plus Avg 3 stops at Peel and inserts at index 2. An
            // empty list skips the loop and inserts at 0.
            int insertIndex = 0;
            for (int i = 0; i < module.ExtendInfoList.Count; i++)
            {
                if (module.ExtendInfoList[i].SortIndex >= extendInfo.SortIndex)
                {
                    insertIndex = i;
                    break;
                }
                else
                {
                    if (i == module.ExtendInfoList.Count - 1)
                    {
                        module.ExtendInfoList.Add(extendInfo);
                        return;
                    }
                }
            }
            module.ExtendInfoList.Insert(insertIndex, extendInfo);
        }

        /// <summary>
        /// 根据模块Id 刷新 模块信息
        /// </summary>
        /// <param name="moduleId"></param>
        private void RefreshModuleInfoById(string moduleId)
        {
            // This locks on this instance. RefreshModuleInfo runs under this monitor and does not
            // take it itself.
            Monitor.Enter(this);
            try
            {
                //读取 [表格] 单位
                NngSetUpParameters nnsPara = new NngSetUpParameters();
                // The module is requested by id under the "Id" key and matched back to the listed
                // entry by Id, not by channel. When no listed entry has that Id nothing changes.
                // The monitor stays held across the whole request and reply, so a concurrent
                // SwitchModuleInfo waits.
                nnsPara.Parameters.Add("Id", moduleId);
                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                NngModuleInfo nngModule = nngCommMsg.GetNngModel<NngModuleInfo>();
                ModuleInfo moduleInfo = ModuleInfoList.FirstOrDefault(m => m != null && m.Id == nngModule.Id);
                if (moduleInfo != null)
                    RefreshModuleInfo(moduleInfo, nngModule);
            }
            finally
            {
                // Releasing in finally keeps a failed request or parse from leaving the monitor
                // held, which would block every later refresh and range switch.
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 刷新模块属性
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="module"></param>
        private void RefreshModuleInfo(ModuleInfo moduleInfo, NngModuleInfo module)
        {
            // This copies backend values into an existing entry. Unlike GetModuleInfo it leaves
            // ModuleId, MeasureMark and the per-channel enable and pressure flags untouched. The
            // callers hold the monitor.
            moduleInfo.Id = module.Id;
            moduleInfo.SN = module.SN;
            moduleInfo.ChannelName = module.Name;
            moduleInfo.PortName = module.PortName;
            moduleInfo.MeasureType = module.MType;
            moduleInfo.Channel = module.Channel;
            // Every range-dependent value comes from FunctionalItems[selectIndex], the active
            // range; DigitsList is replaced by a new collection rather than edited, and
            // CurrentResolving holds Digits as text.
            moduleInfo.DigitsList = new ObservableCollection<int>(module.Channel.FunctionalItems[module.Channel.selectIndex].Range.DigitsCollections);
            moduleInfo.CurrentResolving = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Digits.ToString();
            moduleInfo.Rate = module.Channel.ModuleParameters.ReadRate.ToString();
            moduleInfo.StabilityJudgment.IsEnable = module.Channel.ModuleParameters.Stability.Enable;
            // IsStabilityValueInPercent true maps to RelativeError, false to AbsoluteValue;
            // SendModuleSettingInfo maps back by the same comparison.
            moduleInfo.StabilityJudgment.CurrentStabilitySetting = module.Channel.ModuleParameters.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.AbsoluteValue;
            moduleInfo.StabilityJudgment.StabilityValueInPercent = module.Channel.ModuleParameters.Stability.StabilityValueInPercent;
            moduleInfo.StabilityJudgment.StabilityValue = module.Channel.ModuleParameters.Stability.StabilityValue;
            moduleInfo.StabilityJudgment.StabilityUnit = module.Channel.ModuleParameters.Stability.StabilityUnitName;
            // Stored as text with " s" appended, for example 5 becomes "5 s";
            // SendModuleSettingInfo strips the "s" and parses an int, so both formats have to
            // change together.
            moduleInfo.StabilityJudgment.StabilityTime = module.Channel.ModuleParameters.Stability.StabilityTime.ToString() + " s";
            moduleInfo.StabilityJudgment.RangeDown = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.LRV;
            moduleInfo.StabilityJudgment.RangeUp = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.URV;
            moduleInfo.Filtering.IsEnable = module.Channel.ModuleParameters.Filter.Enable;
            // Only the two known filter types are mapped; any other value leaves the entry's
            // previous CurrentFilteringType in place.
            if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.FirstOrderFiltering)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.FirstOrderFiltering;
            else if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.AverageFiltering)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.AverageFiltering;
            moduleInfo.Filtering.FilterCoefficient = module.Channel.ModuleParameters.Filter.FirstOrderFilterFactor.ToString();
            // Same "N s" text form as the stability time, parsed back as an int when sent.
            moduleInfo.Filtering.FilterSamplingTime = module.Channel.ModuleParameters.Filter.FilterTime.ToString() + " s";
            moduleInfo.Tare.IsEnable = module.Channel.ModuleParameters.Tare.Enable;
            // Shown as value, space, unit, for example 1.5 and "kPa" give "1.5 kPa"; the unit is
            // also kept on its own in _PeelUnit so SendModuleSettingInfo can cut it off before
            // parsing.
            moduleInfo.Tare.PeelValue = module.Channel.ModuleParameters.Tare.TareValue.ToString() + " " + module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.Tare._PeelUnit = module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.HeadHeightCorrection.IsEnable = module.Channel.ModuleParameters.HeightCorrection.Enable;
            moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit =
                module.Channel.ModuleParameters.HeightCorrection.IsMetric ? SystemOfUnit.MetricSystem : SystemOfUnit.EnglishSystem;
            // IsMetric chooses the suffix for height, density and gravity (cm, kg/m³, m/s² or in,
            // lb/ft³, ft/s²); SendModuleSettingInfo removes the same suffix chosen by
            // CurrentSystemOfUnit, for example "12 cm" back to 12.
            moduleInfo.HeadHeightCorrection.AltitudeDiff = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " cm"
                : module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " in";
            moduleInfo.HeadHeightCorrection.MediumDensityNum = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " kg/m³"
                : module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " lb/ft³";
            moduleInfo.HeadHeightCorrection.GravitationalAcceleration = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " m/s²" : module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " ft/s²";
            moduleInfo.HeadHeightCorrection.Temperature = module.Channel.ModuleParameters.HeightCorrection.Temperature.ToString() + " " + module.Channel.ModuleParameters.HeightCorrection.TemperatureUnitText;
            // The temperature bounds are copied as raw values, without a unit suffix.
            moduleInfo.HeadHeightCorrection.TemperatureLow = module.Channel.ModuleParameters.HeightCorrection.TemperatureLow;
            moduleInfo.HeadHeightCorrection.TemperatureHigh = module.Channel.ModuleParameters.HeightCorrection.TemperatureHigh;
        }


        /// <summary>
        /// 获取模块属性
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        private ModuleInfo GetModuleInfo(NngModuleInfo module)
        {
            // Builds a new entry from a backend record. Unlike RefreshModuleInfo it also sets
            // IsPModule, MeasureMark and ModuleId, and as a side effect enables the record's
            // channel and sets its pressure flag. Example: a THec record on "CH3" yields TH_CH3,
            // ModuleId 3, IsEnableCH3 true and CH3IsP false.
            ModuleInfo moduleInfo = new ModuleInfo();
            moduleInfo.Id = module.Id;
            moduleInfo.SN = module.SN;
            moduleInfo.PortName = module.PortName;
            moduleInfo.MeasureType = module.MType;
            moduleInfo.Channel = module.Channel;
            moduleInfo.ChannelName = module.Name;

            // LimitedTemprature and THec share the TH marks and clear the pressure flag; a module
            // type outside the three handled here, or a channel name outside CH1 to CH5, leaves
            // MeasureMark, ModuleId and the channel flags unset.
            switch (module.MType)
            {
                case ModuleType.LimitedPPM:
                    moduleInfo.IsPModule = true;
                    if (string.Equals(module.Name, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH1;
                        moduleInfo.ModuleId = 1;
                        IsEnableCH1 = true;
                        CH1IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH2;
                        moduleInfo.ModuleId = 2;
                        IsEnableCH2 = true;
                        CH2IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH3;
                        moduleInfo.ModuleId = 3;
                        IsEnableCH3 = true;
                        CH3IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH4;
                        moduleInfo.ModuleId = 4;
                        IsEnableCH4 = true;
                        CH4IsP = true;
                    }
                    else if (string.Equals(module.Name, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH5;
                        moduleInfo.ModuleId = 5;
                        IsEnableCH5 = true;
                        CH5IsP = true;
                    }
                    break;
                case ModuleType.LimitedTemprature:
                case ModuleType.THec:
                    moduleInfo.IsPModule = false;
                    if (string.Equals(module.Name, "CH1"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH1;
                        moduleInfo.ModuleId = 1;
                        IsEnableCH1 = true;
                        CH1IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH2"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH2;
                        moduleInfo.ModuleId = 2;
                        IsEnableCH2 = true;
                        CH2IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH3"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH3;
                        moduleInfo.ModuleId = 3;
                        IsEnableCH3 = true;
                        CH3IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH4"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH4;
                        moduleInfo.ModuleId = 4;
                        IsEnableCH4 = true;
                        CH4IsP = false;
                    }
                    else if (string.Equals(module.Name, "CH5"))
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH5;
                        moduleInfo.ModuleId = 5;
                        IsEnableCH5 = true;
                        CH5IsP = false;
                    }
                    break;
            }

            // From here on the mapping matches RefreshModuleInfo field for field; a change to one
            // needs the same change in the other, or refreshed entries will differ from newly
            // built ones.
            moduleInfo.DigitsList = new ObservableCollection<int>(module.Channel.FunctionalItems[module.Channel.selectIndex].Range.DigitsCollections);
            moduleInfo.CurrentResolving = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Digits.ToString();
            moduleInfo.Rate = module.Channel.ModuleParameters.ReadRate.ToString();
            moduleInfo.StabilityJudgment.IsEnable = module.Channel.ModuleParameters.Stability.Enable;
            moduleInfo.StabilityJudgment.CurrentStabilitySetting = module.Channel.ModuleParameters.Stability.IsStabilityValueInPercent ? StabilitySetting.RelativeError : StabilitySetting.AbsoluteValue;
            moduleInfo.StabilityJudgment.StabilityValueInPercent = module.Channel.ModuleParameters.Stability.StabilityValueInPercent;
            moduleInfo.StabilityJudgment.StabilityValue = module.Channel.ModuleParameters.Stability.StabilityValue;
            moduleInfo.StabilityJudgment.StabilityUnit = module.Channel.ModuleParameters.Stability.StabilityUnitName;
            moduleInfo.StabilityJudgment.StabilityTime = module.Channel.ModuleParameters.Stability.StabilityTime.ToString() + " s";
            moduleInfo.StabilityJudgment.RangeDown = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.LRV;
            moduleInfo.StabilityJudgment.RangeUp = module.Channel.FunctionalItems[module.Channel.selectIndex].Range.URV;
            moduleInfo.Filtering.IsEnable = module.Channel.ModuleParameters.Filter.Enable;
            if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.FirstOrderFiltering)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.FirstOrderFiltering;
            else if (module.Channel.ModuleParameters.Filter.FilterType == NngFilterType.AverageFiltering)
                moduleInfo.Filtering.CurrentFilteringType = FilteringType.AverageFiltering;
            moduleInfo.Filtering.FilterCoefficient = module.Channel.ModuleParameters.Filter.FirstOrderFilterFactor.ToString();
            moduleInfo.Filtering.FilterSamplingTime = module.Channel.ModuleParameters.Filter.FilterTime.ToString() + " s";
            moduleInfo.Tare.IsEnable = module.Channel.ModuleParameters.Tare.Enable;
            moduleInfo.Tare.PeelValue = module.Channel.ModuleParameters.Tare.TareValue.ToString() + " " + module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.Tare._PeelUnit = module.Channel.ModuleParameters.Tare.TareUnitName;
            moduleInfo.HeadHeightCorrection.IsEnable = module.Channel.ModuleParameters.HeightCorrection.Enable;
            moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit =
                module.Channel.ModuleParameters.HeightCorrection.IsMetric ? SystemOfUnit.MetricSystem : SystemOfUnit.EnglishSystem;
            moduleInfo.HeadHeightCorrection.AltitudeDiff = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " cm"
                : module.Channel.ModuleParameters.HeightCorrection.Height.ToString() + " in";
            moduleInfo.HeadHeightCorrection.MediumDensityNum = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " kg/m³"
                : module.Channel.ModuleParameters.HeightCorrection.Density.ToString() + " lb/ft³";
            moduleInfo.HeadHeightCorrection.GravitationalAcceleration = module.Channel.ModuleParameters.HeightCorrection.IsMetric ? module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " m/s²" : module.Channel.ModuleParameters.HeightCorrection.Gravity.ToString() + " ft/s²";
            moduleInfo.HeadHeightCorrection.Temperature = module.Channel.ModuleParameters.HeightCorrection.Temperature.ToString() + " " + module.Channel.ModuleParameters.HeightCorrection.TemperatureUnitText;
            moduleInfo.HeadHeightCorrection.TemperatureLow = module.Channel.ModuleParameters.HeightCorrection.TemperatureLow;
            moduleInfo.HeadHeightCorrection.TemperatureHigh = module.Channel.ModuleParameters.HeightCorrection.TemperatureHigh;
            return moduleInfo;
        }

        /// <summary>
        /// 初始化模块参数
        /// </summary>
        private void RefreshParamInfo()
        {
            // Appends five offline entries with ModuleIds 1 to 5 in order, so the list is already
            // sorted; it doesn't clear first, so callers that reuse the list clear it beforehand.
            ModuleInfoList.Add(InitParamInfo(1, MeasureMark.P_CH1));
            ModuleInfoList.Add(InitParamInfo(2, MeasureMark.TH_CH1));
            ModuleInfoList.Add(InitParamInfo(3, MeasureMark.TH_CH2));
            ModuleInfoList.Add(InitParamInfo(4, MeasureMark.P_CH2));
            ModuleInfoList.Add(InitParamInfo(5, MeasureMark.P_CH3));
        }

        /// <summary>
        /// 设置模块信息
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="measureMark"></param>
        private ModuleInfo InitParamInfo(int moduleId, MeasureMark measureMark)
        {
            // Builds an offline entry with fixed sample values and four fixed display items. The
            // kind of entry depends only on moduleId: 2 gives temperature, 3 humidity, and any
            // other value pressure, whatever measureMark is passed.
            LanguageResource rd = LanguageHelper.LanguageResource;

            ModuleInfo info = new ModuleInfo();

            info.ModuleId = moduleId;
            info.MeasureMark = measureMark;
            // The displayed value goes through DecimalDigitsRound.GetBindingValue with 100 and 3,
            // and the resolution choices are fixed at 3, 4 and 5.
            info.MeasureValue = DecimalDigitsRound.GetBindingValue(100, 3);
            info.DigitsList = new ObservableCollection<int>() { 3, 4, 5 };

            info.ExtendInfoList = new ObservableCollection<ExtendInfo>();

            if (moduleId == 2)
            {
                info.MeasureType = ModuleType.LimitedTemprature;
                info.MeasureUnit = "°C";
                info.MeasureLimit = "(0 ~ 5000) °C";

                #region 数据连续性测试

                // Tags match the ones AnalysisLiveData and RefreshModuleExtendInfo use, so
                // relabelling after a language change works on placeholders too; SortIndex and
                // FullName are not set here.
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "TemperatureChangeRate",
                    Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }),
                    Unit = "°C/min",
                    Value = "32.000",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Temperature",
                    Name = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() }),
                    Unit = "°C",
                    Value = "36.125",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Min",
                    Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() }),
                    Unit = "°C",
                    Value = "30.000",
                    IsChecked = true
                });
                // Only the last item of each placeholder has IsShowBorder false, the same rule
                // AnalysisLiveData applies to live lists.
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Max",
                    Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() }),
                    Unit = "°C",
                    Value = "40.000",
                    IsChecked = true,
                    IsShowBorder = false
                });

                #endregion

            }
            else if (moduleId == 3)
            {
                info.MeasureType = ModuleType.THec;
                info.MeasureUnit = "%RH";
                info.MeasureLimit = "(0 ~ 5000) %RH";

                #region 数据连续性测试

                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "HumidityChangeRate",
                    Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }),
                    Unit = "%RH/min",
                    Value = "50.000",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Humidity",
                    Name = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() }),
                    Unit = "%RH",
                    Value = "36.125",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Max",
                    Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() }),
                    Unit = "%RH",
                    Value = "80.000",
                    IsChecked = true,
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Avg",
                    Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() }),
                    Unit = "%RH",
                    Value = "55.000",
                    IsChecked = true,
                    IsShowBorder = false
                });

                #endregion

            }
            else
            {
                info.MeasureType = ModuleType.LimitedPPM;
                info.MeasureUnit = "kPa";
                info.MeasureLimit = "(0 ~ 5000) kPa";

                //数据连续性测试
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "PressureChangeRate",
                    Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() }),
                    Unit = "KPa/min",
                    Value = "88.000",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Pressure",
                    Name = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Colon"].ToString() }),
                    Unit = "KPa",
                    Value = "36.125",
                    IsChecked = true
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Min",
                    Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() }),
                    Unit = "KPa",
                    Value = "60.000",
                    IsChecked = true,
                });
                info.ExtendInfoList.Add(new ExtendInfo()
                {
                    Tag = "Avg",
                    Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() }),
                    Unit = "KPa",
                    Value = "80.000",
                    IsChecked = true,
                    IsShowBorder = false
                });

            }
            // Every placeholder starts with its display items visible.
            info.IsShowExtendInfos = true;
            return info;
        }

        #region   Command:系统设置、应用设置、控制中心

        /// <summary>
        /// 系统设置
        /// </summary>
        public override void SystemSettings()
        {
            // Connected, the dialog gets a deep copy, so edits don't reach the bound entries until
            // each module is re-read from the backend after an OK result. Offline, it gets the
            // first five entries themselves, so edits apply directly and only the display item
            // labels are rebuilt afterwards. The offline path relies on the list holding at least
            // five entries, as the placeholders do.
            base.SystemSettings();

            List<ModuleInfo> tempModuleInfoList = new List<ModuleInfo>();
            if (Entity.IsInitialize)
            {
                tempModuleInfoList = (List<ModuleInfo>)ModuleInfoList.ToList().DeepClone();
            }
            else
            {
                tempModuleInfoList.Add(ModuleInfoList[0]);
                tempModuleInfoList.Add(ModuleInfoList[1]);
                tempModuleInfoList.Add(ModuleInfoList[2]);
                tempModuleInfoList.Add(ModuleInfoList[3]);
                tempModuleInfoList.Add(ModuleInfoList[4]);
            }
            SystemSettingViewModel systemSettingVM = new SystemSettingViewModel(tempModuleInfoList, Entity.IsInitialize);
            // The handler is attached only while the dialog is open; the -= works with a new
            // delegate because delegates with the same target and method compare equal.
            LanguageHelper.LanguageChange += new Action(systemSettingVM.RefreshShowContent);

            var result = _uiVisualizer.ShowDialog("SystemSettingWindow", systemSettingVM);
            LanguageHelper.LanguageChange -= new Action(systemSettingVM.RefreshShowContent);

            LanguageResource rd = LanguageHelper.LanguageResource;
            if (Entity.IsInitialize)
            {
                //从模块配置界面退出后，重新读取单位
                if (result.HasValue && result.Value)
                {
                    foreach (ModuleInfo moduleInfo in tempModuleInfoList)
                    {
                        // The copies keep their Id, so each one maps back to its live entry
                        // through RefreshModuleInfoById.
                        RefreshModuleInfoById(moduleInfo.Id);
                    }
                }
            }
            else
            {
                if (result.HasValue && result.Value)
                {
                    for (int i = 0; i < ModuleInfoList.Count; i++)
                    {
                        // Labels are rebuilt in the current language, which may have changed while
                        // the dialog was open.
                        RefreshModuleExtendInfo(rd, ModuleInfoList[i]);
                    }
                }
            }
        }


        /// <summary>
        /// 设置模块控制模式
        /// </summary>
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
        /// 模块设置
        /// </summary>
        /// <param name="param"></param>
        private void ModuleSetting(int param)
        {
            // The dialog edits a deep copy. After an OK result while connected, the live entry is
            // re-read from the backend; offline, this method copies nothing back, so the edits
            // only reach the bound entry if the dialog applies them itself.
            ModuleInfo module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            ModuleSettingViewModel moduleSettingVM = new ModuleSettingViewModel((ModuleInfo)module.DeepClone(), Entity.IsInitialize);
            LanguageHelper.LanguageChange += new Action(moduleSettingVM.RefreshItemTextShow);
            var result = _uiVisualizer.ShowDialog("ModuleSettingWindow", moduleSettingVM);
            LanguageHelper.LanguageChange -= new Action(moduleSettingVM.RefreshItemTextShow);
            if (result.HasValue && result.Value)
            {
                if (!Entity.IsInitialize)
                    return;

                RefreshModuleInfoById(module.Id);
            }
        }

        /// <summary>
        /// 去皮清零
        /// </summary>
        /// <param name="param"></param>
        private void ZeroClearing(int param)
        {
            // Has no effect offline; otherwise the entry is looked up by ModuleId and a reset is
            // sent for its module Id.
            if (!Entity.IsInitialize)
                return;

            ModuleInfo module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            SendZeroInfo(module);
        }

        /// <summary>
        /// 发送清零信号
        /// </summary>
        private void SendZeroInfo(ModuleInfo moduleInfo)
        {
            // The request carries only the module Id under "Id"; a reply with IsOK false plays the
            // error sound and shows a modal tip on the calling thread.
            NngSetUpParameters setUpPara = new NngSetUpParameters();
            setUpPara.Parameters.Add("Id", moduleInfo.Id);
            NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.ResetZero, setUpPara);
            NngReplyMsg nngReplyMsg = nngCommMsg.GetNngModel<NngReplyMsg>();
            if (!nngReplyMsg.IsOK)
            {
                LanguageResource lRD = LanguageHelper.LanguageResource;
                SoundHelper.PlayErrorAudio();
                InformationDialog dialog = new InformationDialog(lRD["Tip"], lRD["ResetZeroFailed"], false);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 添加展示参数信息
        /// </summary>
        /// <param name="param"></param>
        private void AddExtendInfo(int param)
        {
            // Unlike ModuleSetting, the dialog gets the live entry itself, not a copy.
            ModuleInfo module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            SelectExtendInfoViewModel selectExtendInfoVM = new SelectExtendInfoViewModel(module);
            var result = _uiVisualizer.ShowDialog("SelectExtendInfoWindow", selectExtendInfoVM);
            if (result.HasValue && result.Value)
            {

            }
        }

        /// <summary>
        /// 选择单位
        /// </summary>
        /// <param name="param"></param>
        private void SelectUnit(int param)
        {
            // Only pressure modules (with the custom-unit button) and temperature modules have a
            // unit list; any other type, humidity included, returns before a dialog is shown.
            bool isShowCustomUnitButton = false;
            MethodName method = 0;
            ModuleInfo module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            if (module.MeasureType == ModuleType.LimitedPPM)
            {
                method = MethodName.GetUnitForPressure;
                isShowCustomUnitButton = true;
            }
            else if (module.MeasureType == ModuleType.LimitedTemprature)
            {
                method = MethodName.GetUnitForTemperature;
            }
            else
            {
                return;
            }
            SelectUnitViewModel selectUnitVM = new SelectUnitViewModel(module.MeasureUnit, module.Id, method, module.UnitId);
            selectUnitVM.IsShowCustomUnitButton = isShowCustomUnitButton;
            var result = _uiVisualizer.ShowDialog("SelectUnitWindow", selectUnitVM);
            if ((bool)result)
            {
                // The entry is updated before the connection check, so offline the new unit is
                // still shown.
                module.UnitId = selectUnitVM.SelectUnitID;
                module.MeasureUnit = selectUnitVM.SelectUnit;
                if (!Entity.IsInitialize)
                    return;

                // SendModuleSettingInfo is async void and returns here as soon as its Task.Run
                // starts, so the 100 ms Sleep is the only delay before RefreshModuleInfoById reads
                // the module back.
                SendModuleSettingInfo(module, NngModuleSettingType.UnitUpdate);
                Thread.Sleep(100);
                RefreshModuleInfoById(module.Id);
            }
        }

        /// <summary>
        /// 切换量程
        /// </summary>
        /// <param name="rangeInfo"></param>
        private void SwitchRange(ModuleRangeInfo rangeInfo)
        {
            // Offline there is no backend to change the range, so the command does nothing.
            if (!Entity.IsInitialize)
                return;

            ModuleInfo module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == rangeInfo.ModuleId);
            SwitchModuleInfo(module, rangeInfo.SelectIndex);
        }

        /// <summary>
        /// 切换模块信息
        /// </summary>
        private void SwitchModuleInfo(ModuleInfo moduleInfo, int selectIndex)
        {
            // Takes the same monitor as RefreshModuleInfoById. The reply to SetSelectIndex carries
            // the updated module, and the entry, found again by channel name, is refreshed from it
            // so range-dependent values such as DigitsList and RangeDown/RangeUp follow the new
            // range.
            Monitor.Enter(this);

            //读取 [表格] 单位
            NngSetUpParameters nnsPara = new NngSetUpParameters();
            nnsPara.Parameters.Add("Id", moduleInfo.Id);
            // The range index is sent as text under "SelectIndex", next to the module Id.
            nnsPara.Parameters.Add("SelectIndex", selectIndex.ToString());
            NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.SetSelectIndex, nnsPara);
            NngModuleInfo nngModule = nngCommMsg.GetNngModel<NngModuleInfo>();
            ModuleInfo moduleInfoTemp = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName == moduleInfo.ChannelName);
            RefreshModuleInfo(moduleInfoTemp, nngModule);

            Monitor.Exit(this);
        }

        /// <summary>
        /// 应用设置
        /// </summary>
        public override void AppSettings()
        {
            // Opens the applications dialog; the result is not used afterwards.
            ApplicationsViewModel applicationsViewModel = new ApplicationsViewModel();
            var result = _uiVisualizer.ShowDialog("ApplicationsWindow", applicationsViewModel);

        }

        /// <summary>
        /// Rebuilds the short label of each display item from its tag in the given language; the
        /// three change-rate tags share the "Rate" plus colon label, FullName is not touched, and
        /// unknown tags keep their current Name. Example: tag "Min" becomes the "Min" and "Colon"
        /// resources joined by CombineMultiLanguage.
        /// </summary>
        private void RefreshModuleExtendInfo(LanguageResource rd, ModuleInfo module)
        {
            for (int j = 0; j < module.ExtendInfoList.Count; j++)
            {
                switch (module.ExtendInfoList[j].Tag)
                {
                    case "PressureChangeRate":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "TemperatureChangeRate":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "HumidityChangeRate":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Rate"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Pressure":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Pressure"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Temperature":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Temperature"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Humidity":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Humidity"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Min":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Min"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Max":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Max"].ToString(), rd["Colon"].ToString() });
                        break;
                    case "Avg":
                        module.ExtendInfoList[j].Name = CombineMultiLanguage(new List<string>() { rd["Avg"].ToString(), rd["Colon"].ToString() });
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// 发送设置信息
        /// </summary>
        /// <param name="moduleInfo"></param>
        private async void SendModuleSettingInfo(ModuleInfo moduleInfo, NngModuleSettingType settingType)
        {
            // async void: callers get control back at the await and can't observe completion or
            // exceptions. The body sends a NngModuleInfo built from the entry in which only the
            // part named by settingType is filled: ModuleParameters is replaced with a fresh
            // instance first, so every other parameter group stays at its new-instance value.
            LanguageResource rd = LanguageHelper.LanguageResource;

            await Task.Run(() =>
            {

                #region 准备参数

                NngModuleInfo nM = new NngModuleInfo();
                nM.Id = moduleInfo.Id;
                nM.Name = moduleInfo.ChannelName;
                nM.PortName = moduleInfo.PortName;
                nM.MType = moduleInfo.MeasureType;
                nM.Channel = moduleInfo.Channel;
                nM.Channel.ModuleParameters = new NngModuleParameters();
                nM.ModuleSettingType = settingType;
                switch (settingType)
                {
                    case NngModuleSettingType.None:
                        break;
                    case NngModuleSettingType.PressureTypeChange:
                        // Range fields are written into FunctionalItems[selectIndex], the active
                        // range.
                        nM.Channel.FunctionalItems[nM.Channel.selectIndex].Range.PType = moduleInfo.PressureType;
                        break;
                    case NngModuleSettingType.UnitUpdate:
                        nM.Channel.FunctionalItems[nM.Channel.selectIndex].Range.UnitId = moduleInfo.UnitId;
                        nM.Channel.FunctionalItems[nM.Channel.selectIndex].Range.Unit = moduleInfo.MeasureUnit;
                        break;
                    case NngModuleSettingType.DigitSetting:
                        // CurrentResolving must hold a plain integer, as RefreshModuleInfo writes
                        // it; other text makes int.Parse throw.
                        nM.Channel.FunctionalItems[nM.Channel.selectIndex].Range.Digits
                            = int.Parse(moduleInfo.CurrentResolving);
                        break;
                    case NngModuleSettingType.RateSetting:
                        nM.Channel.ModuleParameters.ReadRate = int.Parse(moduleInfo.Rate);
                        break;
                    case NngModuleSettingType.ChangeSetting:
                        nM.Channel.ModuleParameters.Stability = new NngStability();
                        nM.Channel.ModuleParameters.Stability.Enable = moduleInfo.StabilityJudgment.IsEnable;
                        nM.Channel.ModuleParameters.Stability.IsStabilityValueInPercent = moduleInfo.StabilityJudgment.CurrentStabilitySetting == StabilitySetting.RelativeError;
                        nM.Channel.ModuleParameters.Stability.StabilityValueInPercent = moduleInfo.StabilityJudgment.StabilityValueInPercent;
                        nM.Channel.ModuleParameters.Stability.StabilityValue = moduleInfo.StabilityJudgment.StabilityValue;
                        // "5 s" becomes "5 " after Replace and "5" after Trim, so 5; a fractional
                        // time such as "2.5 s" makes int.Parse throw inside the task.
                        nM.Channel.ModuleParameters.Stability.StabilityTime = int.Parse(moduleInfo.StabilityJudgment.StabilityTime.Replace("s", "").Trim());
                        break;
                    case NngModuleSettingType.FilterSetting:
                        nM.Channel.ModuleParameters.Filter = new NngFilter();
                        nM.Channel.ModuleParameters.Filter.Enable = moduleInfo.Filtering.IsEnable;
                        if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.FirstOrderFiltering)
                            nM.Channel.ModuleParameters.Filter.FilterType = NngFilterType.FirstOrderFiltering;
                        else if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.AverageFiltering)
                            nM.Channel.ModuleParameters.Filter.FilterType = NngFilterType.AverageFiltering;
                        nM.Channel.ModuleParameters.Filter.FirstOrderFilterFactor = double.Parse(moduleInfo.Filtering.FilterCoefficient);
                        // Same parsing as the stability time: the "N s" text from
                        // RefreshModuleInfo back to an int.
                        nM.Channel.ModuleParameters.Filter.FilterTime = int.Parse(moduleInfo.Filtering.FilterSamplingTime.Replace("s", "").Trim());
                        break;
                    case NngModuleSettingType.TareSetting:
                        nM.Channel.ModuleParameters.Tare = new NngTare();
                        nM.Channel.ModuleParameters.Tare.Enable = moduleInfo.Tare.IsEnable;
                        // The stored unit is cut off before parsing, so "1.5 kPa" with _PeelUnit
                        // "kPa" gives 1.5.
                        nM.Channel.ModuleParameters.Tare.TareValue = double.Parse(moduleInfo.Tare.PeelValue.Replace(moduleInfo.Tare._PeelUnit, "").Trim());
                        break;
                    case NngModuleSettingType.HeightSetting:
                        nM.Channel.ModuleParameters.HeightCorrection = new NngHeightCorrection();
                        nM.Channel.ModuleParameters.HeightCorrection.Enable = moduleInfo.HeadHeightCorrection.IsEnable;
                        nM.Channel.ModuleParameters.HeightCorrection.IsMetric = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
                        // The suffix removed follows CurrentSystemOfUnit, so "12 cm" parses as 12
                        // in metric mode and "5 in" as 5 otherwise.
                        nM.Channel.ModuleParameters.HeightCorrection.Height = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                            double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("cm", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("in", "").Trim());
                        nM.Channel.ModuleParameters.HeightCorrection.Density = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                            double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("kg/m³", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("lb/ft³", "").Trim());
                        nM.Channel.ModuleParameters.HeightCorrection.Gravity = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                            double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("m/s²", "").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("ft/s²", "").Trim());
                        // The unit removed here comes from TemperatureUnit, while
                        // RefreshModuleInfo builds the text with TemperatureUnitText.
                        nM.Channel.ModuleParameters.HeightCorrection.Temperature = double.Parse(moduleInfo.HeadHeightCorrection.Temperature.Replace(moduleInfo.HeadHeightCorrection.TemperatureUnit, "").Trim());
                        break;
                }

                #endregion

                // The reply is parsed as NngModuleInfo; IsOK false shows a failure message on the
                // UI thread built from the "Save" and "Failed" resources.
                NngCommMsg commMsg = Entity.ReqSendAndyRecv(MethodName.SetModuleInfo, nM);
                NngModuleInfo nngModule = commMsg.GetNngModel<NngModuleInfo>();
                if (!nngModule.IsOK)
                {
                    DispatcherInvoke(async () =>
                    {
                        await PrinoToMessageDialog.ShowDialogSucceed(this, CombineMultiLanguage(new List<string>() { rd["Save"].ToString(), rd["Failed"].ToString() }), rd["Tip"].ToString());
                    });
                }
            });
        }


        /// <summary>
        /// 打开/关闭模块通道
        /// </summary>
        /// <param name="param"></param>
        private void ShowChannel(string param)
        {
            // Works only while connected and under lockShow. Hiding removes the channel's entry,
            // stores its module Id and clears IsShowCHn, but only when an entry exists. Showing
            // re-reads the module by the stored Id, rebuilds it through GetModuleInfo (which
            // enables the channel again), puts it back in the list and empties the stored Id. Any
            // parameter other than "1" to "5" does nothing.
            lock (lockShow)
            {
                if (!Entity.IsInitialize)
                    return;

                switch (param)
                {
                    case "1":
                        if (IsShowCH1)
                        {
                            //隐藏模块
                            ModuleInfo hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && string.Equals(m.ChannelName, "CH1"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdCh1 = hiddenModule.Id;
                                IsShowCH1 = false;
                            }
                        }
                        else
                        {
                            // An empty stored Id means nothing was hidden on this channel, so
                            // there is nothing to restore.
                            if (!string.IsNullOrEmpty(_ModuleIdCh1))
                            {

                                //重新获取本模块信息
                                NngSetUpParameters nnsPara = new NngSetUpParameters();
                                nnsPara.Parameters.Add("Id", _ModuleIdCh1);
                                // The module is read again rather than reusing the removed entry,
                                // so settings changed while the channel was hidden show up.
                                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                                NngModuleInfo nngModuleInfo = nngCommMsg.GetNngModel<NngModuleInfo>();

                                //显示模块
                                ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfo);

                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(1, moduleInfo);
                                });

                                IsShowCH1 = true;
                                _ModuleIdCh1 = string.Empty;
                            }
                        }
                        break;
                    case "2":
                        if (IsShowCH2)
                        {
                            //隐藏模块
                            ModuleInfo hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && string.Equals(m.ChannelName, "CH2"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdCh2 = hiddenModule.Id;
                                IsShowCH2 = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdCh2))
                            {

                                //重新获取本模块信息
                                NngSetUpParameters nnsPara = new NngSetUpParameters();
                                nnsPara.Parameters.Add("Id", _ModuleIdCh2);
                                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                                NngModuleInfo nngModuleInfo = nngCommMsg.GetNngModel<NngModuleInfo>();

                                //显示模块
                                ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfo);


                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(2, moduleInfo);
                                });
                                IsShowCH2 = true;
                                _ModuleIdCh2 = string.Empty;
                            }
                        }
                        break;
                    case "3":
                        if (IsShowCH3)
                        {
                            //隐藏模块
                            ModuleInfo hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && string.Equals(m.ChannelName, "CH3"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdCh3 = hiddenModule.Id;
                                IsShowCH3 = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdCh3))
                            {

                                //重新获取本模块信息
                                NngSetUpParameters nnsPara = new NngSetUpParameters();
                                nnsPara.Parameters.Add("Id", _ModuleIdCh3);
                                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                                NngModuleInfo nngModuleInfo = nngCommMsg.GetNngModel<NngModuleInfo>();

                                //显示模块
                                ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfo);

                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(3, moduleInfo);
                                });
                                IsShowCH3 = true;
                                _ModuleIdCh3 = string.Empty;
                            }

                        }
                        break;
                    case "4":
                        if (IsShowCH4)
                        {
                            //隐藏模块
                            ModuleInfo hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && string.Equals(m.ChannelName, "CH4"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdCh4 = hiddenModule.Id;
                                IsShowCH4 = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdCh4))
                            {

                                //重新获取本模块信息
                                NngSetUpParameters nnsPara = new NngSetUpParameters();
                                nnsPara.Parameters.Add("Id", _ModuleIdCh4);
                                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                                NngModuleInfo nngModuleInfo = nngCommMsg.GetNngModel<NngModuleInfo>();

                                //显示模块
                                ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfo);

                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(4, moduleInfo);
                                });
                                IsShowCH4 = true;
                                _ModuleIdCh4 = string.Empty;
                            }

                        }
                        break;
                    case "5":
                        if (IsShowCH5)
                        {
                            //隐藏模块
                            ModuleInfo hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && string.Equals(m.ChannelName, "CH5"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdCh5 = hiddenModule.Id;
                                IsShowCH5 = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdCh5))
                            {

                                //重新获取本模块信息
                                NngSetUpParameters nnsPara = new NngSetUpParameters();
                                nnsPara.Parameters.Add("Id", _ModuleIdCh5);
                                NngCommMsg nngCommMsg = Entity.ReqSendAndyRecv(MethodName.GetModuleInfoById, nnsPara);
                                NngModuleInfo nngModuleInfo = nngCommMsg.GetNngModel<NngModuleInfo>();

                                //显示模块
                                ModuleInfo moduleInfo = GetModuleInfo(nngModuleInfo);

                                // For CH5 the rebuilt entry is added at the end of the list.
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Add(moduleInfo);
                                });
                                IsShowCH5 = true;
                                _ModuleIdCh5 = string.Empty;
                            }

                        }
                        break;
                    default:
                        break;
                }

            }

        }

        /// <summary>
        /// 按照 moduleId 模块顺序插入
        /// </summary>
        /// <param name="index">moduleId</param>
        /// <param name="moduleInfo">模块信息</param>
        private void InsertModuleInfo(int index, ModuleInfo moduleInfo)
        {
            // index is a ModuleId. The entry goes before the first entry with a larger ModuleId,
            // or at the end; an equal ModuleId goes after the existing one. Example: ModuleIds 1,
            // 2, 4 and index 3 insert at position 2, giving 1, 2, 3, 4. Every caller here runs it
            // inside DispatcherInvoke.
            if (ModuleInfoList.Count == 0)
            {
                ModuleInfoList.Add(moduleInfo);
            }
            else
            {
                for (int i = 0; i < ModuleInfoList.Count; i++)
                {
                    if (ModuleInfoList[i].ModuleId > index)
                    {
                        ModuleInfoList.Insert(i, moduleInfo);
                        return;
                    }
                }
                ModuleInfoList.Add(moduleInfo);
            }
        }

        /// <summary>
        /// 控制中心
        /// </summary>
        public override void ControlCenter()
        {
            // The dialog starts from the current IsLockScreen. After an OK result the global lock
            // flag and the backend, if connected, take the chosen state; a lock dialog opens only
            // when locking from an unlocked state with no dialog already open.
            ControlCenterViewModel controlCenterViewModel = new ControlCenterViewModel(true, IsLockScreen);
            bool? result = _uiVisualizer.ShowDialog("ControlCenterWindow", controlCenterViewModel);
            if (result.HasValue && result.Value)
            {
                //从界面功能按钮中锁屏，设置全局变量
                ModelEntity.IsScreenLock = controlCenterViewModel.IsLockScreen;

                if (Entity.IsInitialize)
                    Entity.ReqSendAndyRecv(MethodName.ScreenLock, new NngScreenLock()
                    {
                        IsLocked = controlCenterViewModel.IsLockScreen
                    });
                // Same open, unlock and clear sequence as in the connection loop, so one lock
                // dialog at most is opened through this path.
                if (!IsLockScreen && lockscreenVM == null && controlCenterViewModel.IsLockScreen)
                {
                    IsLockScreen = controlCenterViewModel.IsLockScreen;
                    lockscreenVM = new LockScreenViewModel();
                    DispatcherInvoke(() =>
                    {
                        bool? lockResult = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
                        if (lockResult.HasValue && lockResult.Value)
                        {
                            if (Entity.IsInitialize)
                                Entity.ReqSendAndyRecv(MethodName.ScreenLock, new NngScreenLock()
                                {
                                    IsLocked = false
                                });
                            IsLockScreen = false;
                            lockscreenVM = null;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 屏幕锁定改变事件
        /// </summary>
        /// <param name="isLock"></param>
        private void ScreenLockChange(bool isLock)
        {
            //别的软件锁住屏幕，本软件被迫锁屏
            if (isLock && !IsLockScreen)
            {   
                // A lock raised from outside while unlocked opens the lock dialog with the same
                // unlock handling as the other paths. Task.Run lets this handler return without
                // waiting for the dialog; lockscreenVM is replaced here without the null check the
                // other paths use.
                IsLockScreen = ModelEntity.IsScreenLock;
                lockscreenVM = new LockScreenViewModel();
                Task.Run(() =>
                {
                    DispatcherInvoke(() =>
                    {
                        bool? result = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
                        if (result.HasValue && result.Value)
                        {
                            if (Entity.IsInitialize)
                                Entity.ReqSendAndyRecv(MethodName.ScreenLock, new NngScreenLock()
                                {
                                    IsLocked = false
                                });
                            IsLockScreen = false;
                            lockscreenVM = null;
                        }
                    });
                });
            }
            else if (!isLock && IsLockScreen)
            {
                //substrate 解锁 IsScreenLock设置为false，IsLockScreen设置为false，关闭lockscreen界面.
                IsLockScreen = ModelEntity.IsScreenLock;
                // The null-conditional call covers the case where no dialog was created;
                // lockscreenVM is cleared so a later lock creates a new dialog.
                lockscreenVM?.RaiseCloseRequest(true);
                lockscreenVM = null;
            }
        }

        #endregion

    }
}
