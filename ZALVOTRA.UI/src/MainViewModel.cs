/*
 * Keeps the main window's cards, at most five, in step with live data pushed by the Nng service,
 * and turns card and menu actions into requests to that service. The constructor starts a
 * background loop that calls InitNng every 500 ms until the client reports initialized. The loop
 * then waits for system initialization, shows the lock screen if the service reports one,
 * subscribes to lock and language events and switches the overrange warning off. Each live-data
 * batch goes through ModuleOnOrOff, which adds, refreshes or removes a card, while ShowChannel
 * hides and restores cards by remembering the hidden module Id for each channel. The lock screen
 * state is shared between ControlCenter, ScreenLockChange and the two lock screen display methods
 * through IsLockScreen and lockscreenVM.
 */
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Windows.Mvvm;
using Nng;
using Newtonsoft.Json;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.Models;
using ZALVOTRA.Backup;
using ZALVOTRA.MultiMessageBox;
using ZALVOTRA.MultiMessageBox.ViewModels;
using ZALVOTRA.MultiMessageBox.Views;
using ZALVOTRA.MultiMessageBox.Windows;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.Rs232;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using NngInteractiveFramework;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.ThemeSkin;
using ZALVOTRA.ViewModels;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Dependency;
using PrinoTo.Core;
using System.Threading.Tasks;
using System.Threading;
using PrinoTo.Utils;
using System.Windows.Interop;
using System.Windows;
using Selbera.Log;

namespace ZALVOTRA
{
    /// <summary>
    /// Window view model for the main screen. It overrides the base hooks SystemSettings,
    /// AppSettings and ControlCenter, and exposes one flag set per channel (CH1 to CH5 and Virtual)
    /// that the view binds to.
    /// </summary>
    public class MainViewModel : WindowViewModelBase
    {
        /// <summary>
        /// True while a lock screen dialog should be up. It is set when a lock comes from startup,
        /// from ControlCenter or from the ScreenLockChange event, and cleared when the lock dialog
        /// returns true or an unlock event arrives.
        /// </summary>
        private bool _IsLockScreen = false;
        /// <summary>
        /// Cards bound by the view. InsertModuleInfo keeps them in ascending ModuleId order, and
        /// ModuleOnOrOff only adds a card while fewer than five are present. Every change to the
        /// list in this class is made inside a DispatcherInvoke callback.
        /// </summary>
        public ObservableCollection<ModuleInfo> ModuleInfoList
        {
            get
            {
                return _ModuleInfoList;
            }
            set
            {
                SetPropertyValue(ref _ModuleInfoList, value, () => ModuleInfoList);
            }
        }

        public bool IsTopmost
        {
            get
            {
                return _IsTopmost;
            }
            set
            {
                SetPropertyValue(ref _IsTopmost, value, () => IsTopmost);
            }
        }

        /// <summary>
        /// True when the CH1 card holds a pressure module and false for temperature or humidity.
        /// GetModuleInfo sets it, and CH2IsP to CH5IsP follow the same rule for their channels.
        /// </summary>
        public bool CH1IsP
        {
            get
            {
                return _CH1IsP;
            }
            set
            {
                SetPropertyValue(ref _CH1IsP, value, () => CH1IsP);
            }
        }

        public bool CH2IsP
        {
            get
            {
                return _CH2IsP;
            }
            set
            {
                SetPropertyValue(ref _CH2IsP, value, () => CH2IsP);
            }
        }

        public bool CH3IsP
        {
            get
            {
                return _CH3IsP;
            }
            set
            {
                SetPropertyValue(ref _CH3IsP, value, () => CH3IsP);
            }
        }

        public bool CH4IsP
        {
            get
            {
                return _CH4IsP;
            }
            set
            {
                SetPropertyValue(ref _CH4IsP, value, () => CH4IsP);
            }
        }

        public bool CH5IsP
        {
            get
            {
                return _CH5IsP;
            }
            set
            {
                SetPropertyValue(ref _CH5IsP, value, () => CH5IsP);
            }
        }
        /// <summary>
        /// GetModuleInfo sets this true when it builds a pressure, temperature or humidity card
        /// named CH1. It becomes false when CH1 goes offline, whether its card was shown or hidden.
        /// IsEnableCH2 to IsEnableCH5 behave the same for their channels.
        /// </summary>
        public bool IsEnableCH1
        {
            get
            {
                return _IsEnableCH1;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCH1, value, () => IsEnableCH1);
            }
        }

        public bool IsEnableCH2
        {
            get
            {
                return _IsEnableCH2;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCH2, value, () => IsEnableCH2);
            }
        }

        public bool IsEnableCH3
        {
            get
            {
                return _IsEnableCH3;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCH3, value, () => IsEnableCH3);
            }
        }

        public bool IsEnableCH4
        {
            get
            {
                return _IsEnableCH4;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCH4, value, () => IsEnableCH4);
            }
        }

        public bool IsEnableCH5
        {
            get
            {
                return _IsEnableCH5;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCH5, value, () => IsEnableCH5);
            }
        }
        /// <summary>
        /// Set only by the pressure branch of GetModuleInfo, from the live data's Enabled value,
        /// and cleared when the Virtual module goes offline.
        /// </summary>
        public bool IsEnableCHVirtual
        {
            get
            {
                return _IsEnableCHVirtual;
            }
            set
            {
                SetPropertyValue(ref _IsEnableCHVirtual, value, () => IsEnableCHVirtual);
            }
        }

        /// <summary>
        /// False while the user has hidden CH1 through ShowChannel. GetHiddenChannelNames reads
        /// this flag and its siblings so that live data does not bring a hidden channel back.
        /// IsShowCH2 to IsShowCHVirtual work the same way.
        /// </summary>
        public bool IsShowCH1
        {
            get
            {
                return _IsShowCH1;
            }
            set
            {
                SetPropertyValue(ref _IsShowCH1, value, () => IsShowCH1);
            }
        }

        public bool IsShowCH2
        {
            get
            {
                return _IsShowCH2;
            }
            set
            {
                SetPropertyValue(ref _IsShowCH2, value, () => IsShowCH2);
            }
        }

        public bool IsShowCH3
        {
            get
            {
                return _IsShowCH3;
            }
            set
            {
                SetPropertyValue(ref _IsShowCH3, value, () => IsShowCH3);
            }
        }

        public bool IsShowCH4
        {
            get
            {
                return _IsShowCH4;
            }
            set
            {
                SetPropertyValue(ref _IsShowCH4, value, () => IsShowCH4);
            }
        }

        public bool IsShowCH5
        {
            get
            {
                return _IsShowCH5;
            }
            set
            {
                SetPropertyValue(ref _IsShowCH5, value, () => IsShowCH5);
            }
        }
        public bool IsShowCHVirtual
        {
            get
            {
                return _IsShowCHVirtual;
            }
            set
            {
                SetPropertyValue(ref _IsShowCHVirtual, value, () => IsShowCHVirtual);
            }
        }

        public bool IsLockScreen
        {
            get { return _IsLockScreen; }
            set { SetPropertyValue(ref _IsLockScreen, value, () => IsLockScreen); }
        }

        /// <summary>
        /// Bound to EditControlModel, which takes no action for any value.
        /// </summary>
        public DelegateCommand<int> ControlModelCommand
        {
            get;
            set;
        }

        public DelegateCommand<int> ModuleSettingCommand
        {
            get;
            set;
        }

        public DelegateCommand<int> ZeroClearingCommand
        {
            get;
            set;
        }

        public DelegateCommand<int> AddExtendInfoCommand
        {
            get;
            set;
        }

        public DelegateCommand<int> SelectUnitCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The ModuleRangeInfo argument carries the card's ModuleId and the index of the range to
        /// select.
        /// </summary>
        public DelegateCommand<ModuleRangeInfo> SwitchRangeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The argument is "1" to "5" or "Virtual". Each call toggles that channel between hidden
        /// and shown.
        /// </summary>
        public DelegateCommand<string> ShowChannelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Not null while a lock screen dialog is open or about to open. Its being null is one of
        /// the conditions checked before another lock screen is opened.
        /// </summary>
        private LockScreenViewModel lockscreenVM = null;
        /// <summary>
        /// Id of the module hidden from CH1 by ShowChannel, or empty when nothing is hidden. A
        /// restore looks this Id up in LiveDataList, and ModuleOnOrOff compares it with offline
        /// data. The fields for the other channels follow the same rule.
        /// </summary>
        private string _ModuleIdCh1 = string.Empty;
        private string _ModuleIdCh2 = string.Empty;
        private string _ModuleIdCh3 = string.Empty;
        private string _ModuleIdCh4 = string.Empty;
        private string _ModuleIdCh5 = string.Empty;
        private string _ModuleIdChVirtual = string.Empty;
        private ObservableCollection<ModuleInfo> _ModuleInfoList = new ObservableCollection<ModuleInfo>();
        private bool _IsTopmost = false;
        private bool _CH1IsP = true;
        private bool _CH2IsP = true;
        private bool _CH3IsP = true;
        private bool _CH4IsP = true;
        private bool _CH5IsP = true;
        private bool _IsEnableCH1 = false;
        private bool _IsEnableCH2 = false;
        private bool _IsEnableCH3 = false;
        private bool _IsEnableCH4 = false;
        private bool _IsEnableCH5 = false;
        private bool _IsEnableCHVirtual = false;
        private bool _IsShowCH1 = true;
        private bool _IsShowCH2 = true;
        private bool _IsShowCH3 = true;
        private bool _IsShowCH4 = true;
        private bool _IsShowCH5 = true;
        private bool _IsShowCHVirtual = true;
        /// <summary>
        /// Static, so every instance shares it. It serializes ShowChannel with the re-add path in
        /// AnalysisLiveData, so that a hide or restore and a card replacement on the same channel
        /// do not interleave.
        /// </summary>
        private static object lockShow = new object();

        /// <summary>
        /// Commands are created first so the view has them when it binds. The connection loop and
        /// the delayed turn-on request then run on pool threads, so the constructor returns without
        /// waiting for the service.
        /// </summary>
        public MainViewModel()
        {
            ControlModelCommand = new DelegateCommand<int>(EditControlModel);
            ModuleSettingCommand = new DelegateCommand<int>(ModuleSetting);
            ZeroClearingCommand = new DelegateCommand<int>(ZeroClearing);
            AddExtendInfoCommand = new DelegateCommand<int>(AddExtendInfo);
            SelectUnitCommand = new DelegateCommand<int>(SelectUnit);
            SwitchRangeCommand = new DelegateCommand<ModuleRangeInfo>(SwitchRange);
            ShowChannelCommand = new DelegateCommand<string>(ShowChannel);

            IsTopmost = false;

            BuildConnectionAndWorking();

            // Live data may arrive while the connection loop is still running. ModuleOnOrOff
            // handles each batch whatever the connection state.
            NngInteractiveFramework.NngModelDefine.Entity.LiveDataReceived += Entity_LiveDataReceived;

            Task.Run(() =>
            {
                //When you first enter the app, all modules will be turned on
                Thread.Sleep(35000);
                // The request is sent after a fixed 35000 ms sleep that does not depend on the
                // connection loop, and its reply is not read.
                NngClient.Entity.ReqSendAndyRecv<object>(MethodName.AllModuleTurnOn,new object());
            });
        }

        /// <summary>
        /// Runs once on a pool thread and ends at the break after setup. Steps that need the
        /// service come only after both IsInitialize and GetSystemInitialization are true.
        /// </summary>
        private void BuildConnectionAndWorking()
        {
            Task.Run(() =>
            {
                while (true)
                {
                    // InitNng is called again on each pass, 500 ms apart, until the client reports
                    // initialized.
                    if (NngClient.Entity.IsInitialize == false)
                    {
                        NngClient.Entity.InitNng();
                    }
                    else
                    {
                        if (NngClient.Entity.GetSystemInitialization() == false)
                        {
                            // This wait is 1000 ms, and continue skips the 500 ms sleep at the
                            // bottom of the loop.
                            Thread.Sleep(1000);
                            continue;
                        }

                        /*Enter the screen locked view*/
                        if (NngInteractiveFramework.NngModelDefine.Entity.IsScreenLock && IsLockScreen == false && lockscreenVM == null)
                        {
                            // The check on lockscreenVM being null keeps a lock screen already
                            // opened by ControlCenter or ScreenLockChange from being opened twice.
                            IsLockScreen = NngInteractiveFramework.NngModelDefine.Entity.IsScreenLock;
                            lockscreenVM = new LockScreenViewModel();
                            DispatcherInvoke(ShowStartupLockScreen);
                        }
                        // These handlers are attached only once, because the loop breaks right
                        // after. A lock event that fires before this point is covered by the
                        // IsScreenLock check above.
                        NngInteractiveFramework.NngModelDefine.Entity.ScreenLockChange += ScreenLockChange;
                        NngInteractiveFramework.NngModelDefine.Entity.SystemLanguageChange += LanguageHelper.SystemLanguageChange;

                        NngBoolModel nngBool = new NngBoolModel()
                        {
                            boolValue = false
                        };
                        // Turns the overrange warning off for the session. The reply is not
                        // checked.
                        NngClient.Entity.ReqSendAndyRecv<NngBoolModel>(MethodName.OverrangeWarningSwitch,nngBool);
                        break;
                    }
                    Thread.Sleep(500);
                }
            });
        }

        /// <summary>
        /// Handles the entries in list order, one ModuleOnOrOff call each. An empty list changes
        /// nothing.
        /// </summary>
        private void Entity_LiveDataReceived(List<NngLiveData> nngLiveDatas)
        {
            for (int i = 0; i < nngLiveDatas.Count; i++)
            {
                ModuleOnOrOff(nngLiveDatas[i]);
            }
        }

        /// <summary>
        /// An entry that is both online and enabled adds a card or refreshes one. Any other entry
        /// removes its card, or updates the flags of a channel hidden by ShowChannel. Card changes
        /// are queued through DispatcherInvoke, while the IsEnable and IsShow flags are set on the
        /// calling thread.
        /// </summary>
        private void ModuleOnOrOff(NngLiveData liveData)
        {
            if (liveData.IsOnline && liveData.Enabled)
            {
                // The match is by channel name only, so a card holding a different module on the
                // same channel still counts as existing. AnalysisLiveData then checks the Id as
                // well.
                var existModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName == liveData.Name);
                // A new card needs all three conditions. Example: with four cards shown and CH3
                // arriving and not hidden, it is inserted. With five cards shown, a new channel is
                // ignored until one of them leaves.
                if (existModule == null && ModuleInfoList.Count < 5 && GetHiddenChannelNames().Contains(liveData.Name) == false)
                {
                    LogHelper.Info($"online -- channelName: {liveData.Name}, time: {DateTime.Now.ToString("HH:mm:ss.fff")}");
                    // Built on this thread, so GetModuleInfo's side effects on the IsEnable and
                    // CHIsP flags happen before the card is inserted.
                    var module = GetModuleInfo(liveData);
                    DispatcherInvoke(() =>
                    {
                        InsertModuleInfo(module.ModuleId, module);
                    });
                }
                else if (existModule != null)
                {
                    // If the channel was hidden since the card was added, the card is removed
                    // first. AnalysisLiveData then finds no card, sees the channel is hidden and
                    // does nothing more.
                    DispatcherInvoke(() =>
                    {
                        if (GetHiddenChannelNames().Contains(liveData.Name))
                        {
                            ModuleInfoList.Remove(existModule);
                        }

                        AnalysisLiveData(liveData);
                    });
                }
            }
            else
            {
                // Offline or disabled path. The lookup is again by channel name only.
                var existModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName == liveData.Name);
                if (existModule != null)
                {
                    LogHelper.Info($"outline -- channelName: {existModule.ChannelName}, time: {DateTime.Now.ToString("HH:mm:ss.fff")}");
                    DispatcherInvoke(() =>
                    {
                        // A card marked as the system atmospheric pressure module shows an
                        // information dialog, and the removal follows the dialog call.
                        if (existModule.AsSystemATM)
                        {
                            var informationDialog = new InformationDialog(LanguageHelper.LanguageResource["Tip"], LanguageHelper.LanguageResource["AtmosphericPressureModuleOffline"]);
                            informationDialog.ShowDialog();
                        }

                        ModuleInfoList.Remove(existModule);
                    });

                    // Flags are cleared here on the calling thread, not inside the queued removal.
                    // A channel name outside the six listed leaves every flag as it was.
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
                        case "Virtual":
                            IsEnableCHVirtual = false;
                            break;
                    }
                }
                else
                {
                    // No card is shown, so this handles a channel hidden through ShowChannel whose
                    // remembered module has gone offline. The channel is marked shown again so
                    // that the module gets a card when it returns. The remembered Id is left as it
                    // was.
                    if (_ModuleIdCh1 == liveData.Id && liveData.Name == "CH1")
                    {
                        IsShowCH1 = true;
                        IsEnableCH1 = false;
                    }
                    else if (_ModuleIdCh2 == liveData.Id && liveData.Name == "CH2")
                    {
                        IsShowCH2 = true;
                        IsEnableCH2 = false;
                    }
                    else if (_ModuleIdCh3 == liveData.Id && liveData.Name == "CH3")
                    {
                        IsShowCH3 = true;
                        IsEnableCH3 = false;
                    }
                    else if (_ModuleIdCh4 == liveData.Id && liveData.Name == "CH4")
                    {
                        IsShowCH4 = true;
                        IsEnableCH4 = false;
                    }
                    else if (_ModuleIdCh5 == liveData.Id && liveData.Name == "CH5")
                    {
                        IsShowCH5 = true;
                        IsEnableCH5 = false;
                    }
                    else if (_ModuleIdChVirtual == liveData.Id && liveData.Name == "Virtual")
                    {
                        IsShowCHVirtual = true;
                        IsEnableCHVirtual = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list from the six IsShow flags on each call. Example: with CH2 and Virtual
        /// hidden it returns ["CH2", "Virtual"], and with every channel shown it returns an empty
        /// list.
        /// </summary>
        private List<string> GetHiddenChannelNames()
        {
            List<String> hiddenChannelNames = new List<String>();
            if (!IsShowCH1)
                hiddenChannelNames.Add("CH1");
            if (!IsShowCH2)
                hiddenChannelNames.Add("CH2");
            if (!IsShowCH3)
                hiddenChannelNames.Add("CH3");
            if (!IsShowCH4)
                hiddenChannelNames.Add("CH4");
            if (!IsShowCH5)
                hiddenChannelNames.Add("CH5");
            if (!IsShowCHVirtual)
                hiddenChannelNames.Add("Virtual");
            return hiddenChannelNames;
        }

        /// <summary>
        /// Updates the card whose channel name and module Id both match the live data. If no card
        /// matches both, the replacement path at the end is taken. The caller runs it inside a
        /// DispatcherInvoke callback.
        /// </summary>
        private void AnalysisLiveData(NngLiveData liveData)
        {
            var resource = LanguageHelper.LanguageResource;
            ModuleInfo module = ModuleInfoList.FirstOrDefault(o => o.ChannelName == liveData.Name && o.Id == liveData.Id);
            if (module != null)
            {
                module.MeasureType = liveData.MType;
                module.MeasureValue = liveData.ValueText;
                module.FilterValue = liveData.FilterValue;
                module.MeasureUnit = liveData.UnitText;
                // Virtual cards show the localized "Virtual" text instead of the range text from
                // the live data.
                module.MeasureLimit = module.IsVirtualModule ? resource["Virtual"] : liveData.RangeText;
                module.PressureType = liveData.PType;
                module.EnableZero = liveData.EnableZero;
                module.UnitId = liveData.UnitID;
                module.AsSystemATM = liveData.AsSystemATM;
                module.EnableSetPType = liveData.EnableSetPType;
                // Any pressure type other than Absolute is shown with the Gauge text.
                if(liveData.PType == NngPressureType.Absolute)
                {
                    module.PressureTypeText = resource["Absolute"];
                }
                else
                {
                    module.PressureTypeText = resource["Gauge"];
                }
                module.IsOpenPressureTypeDisplay = liveData.IsPressureTypeDisplayFullName;

                module.StabilityJudgment.IsEnable = liveData.StabilityEnable;
                module.Filtering.IsEnable = liveData.FilterEnable;
                module.Tare.IsEnable = liveData.TareEnable;
                module.HeadHeightCorrection.IsEnable = liveData.HeightCorrectionEnable;

                module.ChannelInfo = liveData.Channel;
                module.IsAutoRange = liveData.IsAutoRange;

                // Rebuilds the card's extra readings, such as min, max and average, from the live
                // data, keeping the existing items where the Tag matches so that bound items are
                // reused.
                DispatcherInvoke(() =>
                {
                    var extendInfos = new List<ExtendInfo>();
                    // Only checked entries are used. At most the first four checked entries, in
                    // incoming order, are kept, and they are sorted after that.
                    for (int i = 0; i < liveData.NngExtendInfos.Count; i++)
                    {
                        if (!liveData.NngExtendInfos[i].IsCheck)
                            continue;
                        string tag = "";
                        string name = "";
                        string fullName = "";
                        int SortIndex = 0;
                        // Each Tag gets a fixed SortIndex: Max 1, Min 2, Avg 3, ChangeRate 4, Tare
                        // (tag "Peel") 5, Temperature 6, Humidity 7. ChangeRate on an Unkown or
                        // Virtual module keeps empty texts but still gets SortIndex 4. A Tag not
                        // listed keeps empty texts and SortIndex 0.
                        switch (liveData.NngExtendInfos[i].Tag)
                        {
                            case ExtendInfoType.ChangeRate:
                                switch (module.MeasureType)
                                {
                                    case ModuleType.Unkown:
                                        break;
                                    case ModuleType.Virtual:
                                        break;
                                    case ModuleType.Pressure:
                                        tag = "PressureChangeRate";
                                        name = CombineMultiLanguage(new List<string> { resource["Rate"].ToString(), resource["Colon"].ToString() });
                                        fullName = CombineMultiLanguage(new List<string> { resource["Pressure"].ToString(), resource["Change"].ToString(), resource["Rate"].ToString() });
                                        break;
                                    case ModuleType.Temperature:
                                        tag = "TemperatureChangeRate";
                                        name = CombineMultiLanguage(new List<string> { resource["Rate"].ToString(), resource["Colon"].ToString() });
                                        fullName = CombineMultiLanguage(new List<string> { resource["Temperature"].ToString(), resource["Change"].ToString(), resource["Rate"].ToString() });
                                        break;
                                    case ModuleType.Humidity:
                                        tag = "HumidityChangeRate";
                                        name = CombineMultiLanguage(new List<string> { resource["Rate"].ToString(), resource["Colon"].ToString() });
                                        fullName = CombineMultiLanguage(new List<string> { resource["Humidity"].ToString(), resource["Change"].ToString(), resource["Rate"].ToString() });
                                        break;
                                }
                                SortIndex = 4;
                                break;
                            case ExtendInfoType.Min:
                                tag = "Min";
                                name = CombineMultiLanguage(new List<string> { resource["Min"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Min"].ToString();
                                SortIndex = 2;
                                break;
                            case ExtendInfoType.Max:
                                tag = "Max";
                                name = CombineMultiLanguage(new List<string> { resource["Max"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Max"].ToString();
                                SortIndex = 1;
                                break;
                            case ExtendInfoType.Avg:
                                tag = "Avg";
                                name = CombineMultiLanguage(new List<string> { resource["Avg"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Avg"].ToString();
                                SortIndex = 3;
                                break;
                            case ExtendInfoType.Tare:
                                tag = "Peel";
                                name = CombineMultiLanguage(new List<string> { resource["Peel"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Peel"].ToString();
                                SortIndex = 5;
                                break;
                            case ExtendInfoType.Temperature:
                                tag = "Temperature";
                                name = CombineMultiLanguage(new List<string> { resource["Temperature"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Temperature"].ToString();
                                SortIndex = 6;
                                break;
                            case ExtendInfoType.Humidity:
                                tag = "Humidity";
                                name = CombineMultiLanguage(new List<string> { resource["Humidity"].ToString(), resource["Colon"].ToString() });
                                fullName = resource["Humidity"].ToString();
                                SortIndex = 7;
                                break;
                        }

                        extendInfos.Add(new ExtendInfo
                        {
                            Tag = tag,
                            Name = name,
                            FullName = fullName,
                            Unit = liveData.NngExtendInfos[i].Unit,
                            Value = liveData.NngExtendInfos[i].Value,
                            IsChecked = liveData.NngExtendInfos[i].IsCheck,
                            SortIndex = SortIndex
                        });
                        if (extendInfos.Count == 4)
                        {
                            break;
                        }
                    }

                    // Ordered with ExtendInfoCompare before the merge. The order matters only for
                    // a list built fresh below; the merge places new items through
                    // AddExtendInfoBySortIndex.
                    extendInfos.Sort(new ExtendInfoCompare());

                    // The merge first updates in place each existing item whose Tag is still
                    // present and removes the rest. Walking backwards keeps the removals from
                    // skipping an index.
                    if (module.ExtendInfoList != null)
                    {
                        for (int i = module.ExtendInfoList.Count - 1; i >= 0; i--)
                        {
                            bool flag = false;
                            foreach (var extendInfo in extendInfos)
                            {
                                if (module.ExtendInfoList[i].Tag == extendInfo.Tag)
                                {
                                    module.ExtendInfoList[i].Name = extendInfo.Name;
                                    module.ExtendInfoList[i].FullName = extendInfo.FullName;
                                    module.ExtendInfoList[i].Unit = extendInfo.Unit;
                                    module.ExtendInfoList[i].Value = extendInfo.Value;
                                    module.ExtendInfoList[i].IsChecked = extendInfo.IsChecked;
                                    module.ExtendInfoList[i].SortIndex = extendInfo.SortIndex;
                                    module.ExtendInfoList[i].IsShowBorder = true;
                                    flag = true;
                                }
                            }

                            if (!flag)
                            {
                                module.ExtendInfoList.Remove(module.ExtendInfoList[i]);
                            }
                        }
                        // Tags not yet on the card are then inserted at their SortIndex position.
                        // Example: a card showing Max and Avg that now also needs Min gets Max,
                        // Min, Avg.
                        foreach (var extendInfo in extendInfos)
                        {
                            bool flag = false;
                            foreach (var item in module.ExtendInfoList)
                            {
                                if (item.Tag == extendInfo.Tag)
                                {
                                    flag = true;
                                }
                            }
                            if (!flag)
                            {
                                AddExtendInfoBySortIndex(module, extendInfo);
                            }
                        }
                    }
                    else
                    {
                        module.ExtendInfoList = new ObservableCollection<ExtendInfo>(extendInfos);
                    }

                    // The update loop sets IsShowBorder true on each matched item, and this step
                    // turns it off on whichever item ends up last.
                    if (module.ExtendInfoList.Count > 0)
                        module.ExtendInfoList[module.ExtendInfoList.Count - 1].IsShowBorder = false;
                });

                // IsShowExtendInfos follows whether the card has any extra readings after the
                // merge.
                if (module.ExtendInfoList.Count > 0)
                {
                    module.IsShowExtendInfos = true;
                }
                else
                    module.IsShowExtendInfos = false;

                // Over-range takes priority over stability: an over-range reading gets its color
                // whether it is stable or not. Otherwise a stable reading and an unstable one each
                // get their own color.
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
                // Reached when the channel name or the Id does not match any card, for example
                // when another module now reports on a channel whose card holds an earlier module.
                lock (lockShow)
                {
                    try
                    {
                        // Replacement happens only for a channel that is currently shown. For a
                        // hidden channel the live data is dropped.
                        if ((liveData.Name == "CH1" && IsShowCH1) || (liveData.Name == "CH2" && IsShowCH2) || (liveData.Name == "CH3" && IsShowCH3) || (liveData.Name == "CH4" && IsShowCH4) || (liveData.Name == "CH5" && IsShowCH5) || (liveData.Name == "Virtual" && IsShowCHVirtual))
                        {
                            // A card of another module under this channel name is replaced, not looked up again.
                            ModuleInfoList.Remove(ModuleInfoList.FirstOrDefault(o => o.ChannelName == liveData.Name));
                            // Recursive call. The old card is gone, so ModuleOnOrOff takes the add
                            // path when fewer than five cards remain. Example: the CH2 card holds
                            // module A and live data arrives from module B on CH2, so A's card is
                            // removed and B's card is inserted in its place.
                            ModuleOnOrOff(liveData);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Exceptions from the replacement are logged and not rethrown, so the
                        // live-data handling continues.
                        LogHelper.Exception(exception);
                    }
                    
                }
                
                
            }
        }

        /// <summary>
        /// Places the item before the first item whose SortIndex is the same or larger, or at the
        /// end if there is none. Example: SortIndex values [1, 3, 5] plus 4 gives [1, 3, 4, 5], and
        /// plus 6 appends. On an empty list the loop does not run, and the item is inserted at 0.
        /// </summary>
        private void AddExtendInfoBySortIndex(ModuleInfo module, ExtendInfo extendInfo)
        {
            int index = 0;
            for (int i = 0; i < module.ExtendInfoList.Count; i++)
            {
                if (module.ExtendInfoList[i].SortIndex >= extendInfo.SortIndex)
                {
                    index = i;
                    break;
                }
                else if (i == module.ExtendInfoList.Count - 1)
                {
                    module.ExtendInfoList.Add(extendInfo);
                    return;
                }
            }
            module.ExtendInfoList.Insert(index, extendInfo);
        }

        /// <summary>
        /// Builds a new card from live data and, as a side effect, sets the IsEnable and CHIsP
        /// flags of its channel. ModuleId is 1 to 5 by channel name, or 99 for a pressure module
        /// named Virtual. An Unkown or Virtual measure type, or a temperature or humidity module
        /// named Virtual, gets no ModuleId or MeasureMark here.
        /// </summary>
        private ModuleInfo GetModuleInfo(NngLiveData module)
        {
            ModuleInfo moduleInfo = new ModuleInfo();

            moduleInfo.Id = module.Id;
            moduleInfo.PortName = module.PortName;
            moduleInfo.MeasureType = module.MType;
            moduleInfo.ChannelInfo = module.Channel;
            moduleInfo.ChannelName = module.Name;
            
            switch (module.MType)
            {
                case ModuleType.Unkown:
                    break;
                case ModuleType.Virtual:
                    break;
                case ModuleType.Pressure:
                    moduleInfo.IsPModule = true;
                    if (module.Name == "CH1")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH1;
                        moduleInfo.ModuleId = 1;
                        IsEnableCH1 = true;
                        CH1IsP = true;
                    }
                    else if (module.Name == "CH2")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH2;
                        moduleInfo.ModuleId = 2;
                        IsEnableCH2 = true;
                        CH2IsP = true;
                    }
                    else if (module.Name == "CH3")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH3;
                        moduleInfo.ModuleId = 3;
                        IsEnableCH3 = true;
                        CH3IsP = true;
                    }
                    else if (module.Name == "CH4")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH4;
                        moduleInfo.ModuleId = 4;
                        IsEnableCH4 = true;
                        CH4IsP = true;
                    }
                    else if (module.Name == "CH5")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CH5;
                        moduleInfo.ModuleId = 5;
                        IsEnableCH5 = true;
                        CH5IsP = true;
                    }
                    else if (module.Name == "Virtual")
                    {
                        moduleInfo.MeasureMark = MeasureMark.P_CHVirtual;
                        moduleInfo.MeasureLimit = LanguageHelper.LanguageResource["Virtual"];
                        moduleInfo.ModuleId = 99;
                        // Unlike CH1 to CH5, the virtual channel's enable flag follows the
                        // module's own Enabled value instead of being forced true.
                        IsEnableCHVirtual = module.Enabled;
                        moduleInfo.IsVirtualModule = true;
                        moduleInfo.IsShowExtendInfos = true;
                    }
                    break;
                case ModuleType.Temperature:
                case ModuleType.Humidity:
                    moduleInfo.IsPModule = false;
                    if (module.Name == "CH1")
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH1;
                        moduleInfo.ModuleId = 1;
                        IsEnableCH1 = true;
                        CH1IsP = false;
                    }
                    else if (module.Name == "CH2")
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH2;
                        moduleInfo.ModuleId = 2;
                        IsEnableCH2 = true;
                        CH2IsP = false;
                    }
                    else if (module.Name == "CH3")
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH3;
                        moduleInfo.ModuleId = 3;
                        IsEnableCH3 = true;
                        CH3IsP = false;
                    }
                    else if (module.Name == "CH4")
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH4;
                        moduleInfo.ModuleId = 4;
                        IsEnableCH4 = true;
                        CH4IsP = false;
                    }
                    else if (module.Name == "CH5")
                    {
                        moduleInfo.MeasureMark = MeasureMark.TH_CH5;
                        moduleInfo.ModuleId = 5;
                        IsEnableCH5 = true;
                        CH5IsP = false;
                    }
                    break;
            }
            // These feature flags are copied for every measure type, including the types that skip
            // the switch above.
            moduleInfo.StabilityJudgment.IsEnable = module.StabilityEnable;
            moduleInfo.Filtering.IsEnable = module.FilterEnable;
            moduleInfo.Tare.IsEnable = module.TareEnable;
            moduleInfo.HeadHeightCorrection.IsEnable = module.HeightCorrectionEnable;
            return moduleInfo;
        }

        /// <summary>
        /// When connected, the dialog gets a deep copy of the cards so its edits do not touch the
        /// live list. When not connected, it gets the live cards themselves, at most five.
        /// </summary>
        public override void SystemSettings()
        {
            // The base hook runs first, before the module list for the dialog is built.
            base.SystemSettings();

            List<ModuleInfo> modules = new List<ModuleInfo>();
            if (NngClient.Entity.IsInitialize)
            {
                modules = (List<ModuleInfo>)ModuleInfoList.ToList().DeepClone();
            }
            else
            {
                modules.AddRange(ModuleInfoList.Take(5));
            }

            // The dialog always gets a virtual entry. If no card's Id contains the Virtual channel
            // name, one is built from the LiveDataList entry whose Name equals that channel name.
            // GetModuleInfo also updates IsEnableCHVirtual as it builds it.
            if (modules.FindIndex(o => o.Id.Contains(ChannelName.Virtual.ToString())) == -1)
            {
                var moduleVr = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(o => o.Name == ChannelName.Virtual.ToString());
                modules.Add(GetModuleInfo(moduleVr));
            }

            // GetModuleInfos is passed as a callback so the dialog can ask for a fresh list built
            // by the same rules while it is open.
            var systemSettingVM = new SystemSettingViewModel(modules, NngClient.Entity.IsInitialize, GetModuleInfos);
            // The language handler is attached only while the dialog is shown and detached after
            // ShowDialog returns. The dialog's result is not used.
            LanguageHelper.LanguageChange += systemSettingVM.RefreshShowContent;
            var result = _uiVisualizer.ShowDialog("SystemSettingWindow", systemSettingVM);
            LanguageHelper.LanguageChange -= systemSettingVM.RefreshShowContent;
        }

        /// <summary>
        /// Same list building as SystemSettings: a deep copy when connected, otherwise up to five
        /// live cards, plus a virtual entry when none is present.
        /// </summary>
        public List<ModuleInfo> GetModuleInfos()
        {
            List<ModuleInfo> modules = new List<ModuleInfo>();
            if (NngClient.Entity.IsInitialize)
            {
                modules = (List<ModuleInfo>)ModuleInfoList.ToList().DeepClone();
            }
            else
            {
                modules.AddRange(ModuleInfoList.Take(5));
            }
            if (modules.FindIndex(o => o.Id.Contains(ChannelName.Virtual.ToString())) == -1)
            {
                var moduleVr = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(o => o.Name == ChannelName.Virtual.ToString());
                modules.Add(GetModuleInfo(moduleVr));
            }
            return modules;
        }

        /// <summary>
        /// Every case, including the default one, only breaks, so the command has no effect for any
        /// parameter.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// param is a ModuleId (1 to 5, or 99 for Virtual). The dialog edits a deep copy, so the
        /// card itself does not change until live data updates it. On Save the settings edited in it
        /// are sent one after another; the copy has a Channel only when the service gave one.
        /// </summary>
        private async void ModuleSetting(int param)
        {
            var module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            var ModuleSettingVM = new ModuleSettingViewModel((ModuleInfo)module.DeepClone(), NngClient.Entity.IsInitialize);
            LanguageHelper.LanguageChange += ModuleSettingVM.RefreshItemTextShow;
            var result = _uiVisualizer.ShowDialog("ModuleSettingWindow", ModuleSettingVM);
            LanguageHelper.LanguageChange -= ModuleSettingVM.RefreshItemTextShow;
            // Settings are sent only when the dialog returns true. Each awaited send finishes
            // before the next starts, so the settings reach the service in EditedSettings order.
            if (result != null && (bool)result && ModuleSettingVM.Module.Channel != null)
            {
                foreach (var setting in ModuleSettingVM.EditedSettings)
                    await SendModuleSettingInfo(ModuleSettingVM.Module, setting);
            }
        }

        /// <summary>
        /// Does nothing when the client is not initialized. Otherwise the card is found by ModuleId
        /// and a reset-to-zero request is sent for its module Id.
        /// </summary>
        private void ZeroClearing(int param)
        {
            if (!NngClient.Entity.IsInitialize)
                return;
            var module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            SendZeroInfo(module);
        }

        //ResetZero
        private void SendZeroInfo(ModuleInfo moduleInfo)
        {
            // The request carries only the module Id. A reply that is not OK plays the error sound
            // and shows a localized failure dialog, and a successful reply gives no feedback.
            NngSetUpParameters nng = new NngSetUpParameters();
            nng.Parameters.Add("Id", moduleInfo.Id);
            var zeroresult = NngClient.Entity.ReqSendAndyRecv<NngSetUpParameters>(MethodName.SetZeroByModuleId, nng);
            var zeroinfo= zeroresult.GetNngModel<NngReplyMsg>();
            if (!zeroinfo.IsOK)
            {
                var rd = LanguageHelper.LanguageResource;
                PrinoTo.MaterialDesignThemesBase.SoundHelper.PlayErrorAudio();
                var informationDialog = new InformationDialog(rd["Tip"], rd["ResetZeroFailed"]);
                informationDialog.ShowDialog();
            }

        }

        /// <summary>
        /// The dialog gets the live card itself, not a copy, so any changes it makes to the card
        /// show at once. Nothing is done with the dialog result.
        /// </summary>
        private void AddExtendInfo(int param)
        {
            var module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            var extendInfoVM = new SelectExtendInfoViewModel(module);
            var result = _uiVisualizer.ShowDialog("SelectExtendInfoWindow", extendInfoVM);
            if (result != null && (bool)result)
            {

            }
        }

        /// <summary>
        /// Chooses the unit list by measure type: pressure uses GetPUnitsByModuleId and shows the
        /// custom unit button, and temperature uses GetTUnitsByModuleId. Any other type returns
        /// without opening the dialog.
        /// </summary>
        private void SelectUnit(int param)
        {
            bool isCustomUnitButtonVisible = false;
            MethodName reqUnitCommand = MethodName.GetPUnitsByModuleId;
            var module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == param);
            if (module.MeasureType == ModuleType.Pressure)
            {
                reqUnitCommand = MethodName.GetPUnitsByModuleId;
                isCustomUnitButtonVisible = true;
            }
            else if (module.MeasureType == ModuleType.Temperature)
            {
                reqUnitCommand = MethodName.GetTUnitsByModuleId;
            }
            else
            {
                return;
            }

            var selectUnitVM = new SelectUnitViewModel(module.MeasureUnit, module.Id, reqUnitCommand, module.UnitId);
            selectUnitVM.IsShowCustomUnitButton = isCustomUnitButtonVisible;
            var result = _uiVisualizer.ShowDialog("SelectUnitWindow", selectUnitVM);

            // The card is updated before the connection check, so while disconnected the new unit
            // only changes the card.
            if ((bool)result)
            {
                module.UnitId = selectUnitVM.SelectUnitID;
                module.MeasureUnit = selectUnitVM.SelectUnit;

                if (NngClient.Entity.IsInitialize == false)
                    return;

                NngSetUpParameters sendParam = new NngSetUpParameters();
                sendParam.Parameters["Id"] = module.Id;
                // Fetches the module's current settings from the service and changes the unit only
                // on the functional item at selectIndex. The whole model is then sent back with
                // setting type Unit.
                var result1 = NngClient.Entity.ReqSendAndyRecv<NngSetUpParameters>(MethodName.GetModuleByModuleId, sendParam);
                var moduleInfo = result1.GetNngModel<NngModuleInfo>();
                moduleInfo.Channel.FunctionalItems[moduleInfo.Channel.selectIndex].Range.UnitId = module.UnitId;
                moduleInfo.Channel.FunctionalItems[moduleInfo.Channel.selectIndex].Range.Unit = module.MeasureUnit;
                moduleInfo.ModuleSettingType = NngModuleSettingType.Unit;
                var result2 = NngClient.Entity.ReqSendAndyRecv<NngModuleInfo>(MethodName.SetModuleInfo, moduleInfo);
                var nngResult = result2.GetNngModel<NngModuleInfo>();
                if (!nngResult.IsOK)
                {
                    var rd = LanguageHelper.LanguageResource;
                    // The failure message is shown through DispatcherInvoke, since this method may
                    // have been reached off the UI thread.
                    DispatcherInvoke(async () => { await PrinoToMessageDialog.ShowDialogSucceed(this, CombineMultiLanguage(new List<string> { rd["Save"].ToString(), rd["Failed"].ToString() }), rd["Tip"].ToString()); });
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Does nothing when the client is not initialized. Otherwise the range index is sent for
        /// the card whose ModuleId the range info names.
        /// </summary>
        private void SwitchRange(ModuleRangeInfo rangeInfo)
        {
            if (!NngClient.Entity.IsInitialize)
                return;
            var module = ModuleInfoList.FirstOrDefault(m => m.ModuleId == rangeInfo.ModuleId);
            SwitchModuleInfo(module, rangeInfo.SelectIndex);
        }

        private void SwitchModuleInfo(ModuleInfo moduleInfo, int selectIndex)
        {
            // Locking on this instance keeps range switches from this view model from overlapping.
            // The selected index is sent as a string, and the reply is not read.
            lock (this)
            {
                NngSetUpParameters param = new NngSetUpParameters();
                param.Parameters.Add("Id", moduleInfo.Id);
                param.Parameters.Add("SelectIndex", selectIndex.ToString());
                NngClient.Entity.ReqSendAndyRecv<NngSetUpParameters>(MethodName.SetFunctionItemIndex, param);
            }
        }

        public override void AppSettings()
        {
            // Opens the applications dialog. Its result is not used.
            ApplicationsViewModel applicationsVM = new ApplicationsViewModel();
            var result = _uiVisualizer.ShowDialog("ApplicationsWindow", applicationsVM);
        }

        /// <summary>
        /// Builds a module model on a pool thread and sends only the setting group named by
        /// settingType. ModuleParameters is replaced with a new object on each call, so every other
        /// parameter group keeps the values of a fresh NngModuleParameters. Texts are parsed with
        /// the current culture, and a text that does not parse throws, which surfaces at the await
        /// in ModuleSetting and stops the remaining sends.
        /// </summary>
        private async Task SendModuleSettingInfo(ModuleInfo moduleInfo, NngModuleSettingType settingType)
        {
            var rd = LanguageHelper.LanguageResource;
            await Task.Run(() =>
            {
                NngModuleInfo module = new NngModuleInfo();
                module.Id = moduleInfo.Id;
                module.Name = moduleInfo.ChannelName;
                module.PortName = moduleInfo.PortName;
                module.MType = moduleInfo.MeasureType;
                module.Channel = moduleInfo.Channel;
                module.Channel.ModuleParameters = new NngModuleParameters();
                module.ModuleSettingType = settingType;
                switch (settingType)
                {
                    case NngModuleSettingType.None:
                        break;
                    case NngModuleSettingType.Ptype:
                        // Range settings (pressure type, unit, digits) are written only to the
                        // functional item at the channel's selectIndex.
                        module.Channel.FunctionalItems[module.Channel.selectIndex].Range.PType = moduleInfo.PressureType;
                        break;
                    case NngModuleSettingType.Unit:
                        module.Channel.FunctionalItems[module.Channel.selectIndex].Range.UnitId = moduleInfo.UnitId;
                        module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Unit = moduleInfo.MeasureUnit;
                        break;
                    case NngModuleSettingType.Resolution:
                        module.Channel.FunctionalItems[module.Channel.selectIndex].Range.Digits = int.Parse(moduleInfo.CurrentResolving);
                        break;
                    case NngModuleSettingType.ReadingRate:
                        module.Channel.ModuleParameters.ReadRate = int.Parse(moduleInfo.Rate);
                        break;
                    case NngModuleSettingType.Stability:
                        module.Channel.ModuleParameters.Stability = new NngStability();
                        module.Channel.ModuleParameters.Stability.Enable = moduleInfo.StabilityJudgment.IsEnable;
                        module.Channel.ModuleParameters.Stability.IsStabilityValueInPercent = moduleInfo.StabilityJudgment.CurrentStabilitySetting == StabilitySetting.RelativeError ? true : false;
                        module.Channel.ModuleParameters.Stability.StabilityValueInPercent = moduleInfo.StabilityJudgment.StabilityValueInPercent;
                        module.Channel.ModuleParameters.Stability.StabilityValue = moduleInfo.StabilityJudgment.StabilityValue;
                        // The unit suffix is stripped before parsing. Example: "5 s" becomes "5 "
                        // after Replace, "5" after Trim, and then the integer 5.
                        module.Channel.ModuleParameters.Stability.StabilityTime = int.Parse(moduleInfo.StabilityJudgment.StabilityTime.Replace("s", "").Trim());
                        break;
                    case NngModuleSettingType.Filter:
                        module.Channel.ModuleParameters.Filter = new NngFilter();
                        module.Channel.ModuleParameters.Filter.Enable = moduleInfo.Filtering.IsEnable;
                        // Only the first-order and average filtering types are mapped. Any other
                        // type leaves FilterType as a fresh NngFilter holds it.
                        if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.FirstOrderFiltering)
                            module.Channel.ModuleParameters.Filter.FilterType = NngFilterType.FirstOrderFilter;
                        else if (moduleInfo.Filtering.CurrentFilteringType == FilteringType.AverageFiltering)
                            module.Channel.ModuleParameters.Filter.FilterType = NngFilterType.Average;
                        module.Channel.ModuleParameters.Filter.FirstOrderFilterFactor = double.Parse(moduleInfo.Filtering.FilterCoefficient);
                        module.Channel.ModuleParameters.Filter.FilterTime = int.Parse(moduleInfo.Filtering.FilterSamplingTime.Replace("s","").Trim());
                        break;
                    case NngModuleSettingType.Tare:
                        module.Channel.ModuleParameters.Tare = new NngTare();
                        module.Channel.ModuleParameters.Tare.Enable = moduleInfo.Tare.IsEnable;
                        // The card's own peel unit text is removed from the value before parsing,
                        // so "1.2" plus the unit becomes 1.2.
                        module.Channel.ModuleParameters.Tare.TareValue = double.Parse(moduleInfo.Tare.PeelValue.Replace(moduleInfo.Tare._PeelUnit, "").Trim());
                        break;
                    case NngModuleSettingType.HeightCorrection:
                        module.Channel.ModuleParameters.HeightCorrection = new NngHeightCorrection();
                        module.Channel.ModuleParameters.HeightCorrection.Enable = moduleInfo.HeadHeightCorrection.IsEnable;
                        module.Channel.ModuleParameters.HeightCorrection.IsMetric = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
                        // Metric input strips "cm", "kg/m³" and "m/s²", and any other system
                        // strips "in", "lb/ft³" and "ft/s²". Example: "12.5 cm" parses to 12.5. A
                        // value that still contains the other system's suffix does not parse.
                        module.Channel.ModuleParameters.HeightCorrection.Height = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ? double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("cm","").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.AltitudeDiff.Replace("in","").Trim());
                        module.Channel.ModuleParameters.HeightCorrection.Density = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ? double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("kg/m³","").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.MediumDensityNum.Replace("lb/ft³","").Trim());
                        module.Channel.ModuleParameters.HeightCorrection.Gravity = moduleInfo.HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ? double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("m/s²","").Trim()) : double.Parse(moduleInfo.HeadHeightCorrection.GravitationalAcceleration.Replace("ft/s²","").Trim());
                        module.Channel.ModuleParameters.HeightCorrection.Temperature = double.Parse(moduleInfo.HeadHeightCorrection.Temperature.Replace(moduleInfo.HeadHeightCorrection.TemperatureUnit,"").Trim());
                        break;
                }
                var result = NngClient.Entity.ReqSendAndyRecv<NngModuleInfo>(MethodName.SetModuleInfo, module);
                var nngResult = result.GetNngModel<NngModuleInfo>();
                // A reply that is not OK shows a localized "Save Failed" message. No other action
                // is taken for the failed setting.
                if (!nngResult.IsOK)
                {
                    DispatcherInvoke(async () => { await PrinoToMessageDialog.ShowDialogSucceed(this, CombineMultiLanguage(new List<string> { rd["Save"].ToString(), rd["Failed"].ToString() }), rd["Tip"].ToString()); });
                }
            });
        }
               
        /// <summary>
        /// Toggles one channel under lockShow and only while connected. Hiding removes the card and
        /// remembers its module Id. Restoring rebuilds the card from LiveDataList by that Id and
        /// clears it. Hiding a channel with no card, or restoring one with no remembered Id,
        /// changes nothing.
        /// </summary>
        private void ShowChannel(string param)
        {
            lock (lockShow)
            {
                if (NngClient.Entity.IsInitialize == false)
                    return;
                switch (param)
                {
                    case "1":
                        if (IsShowCH1)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("CH1"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                // The Id and flag are set right away on this thread, while the
                                // removal itself is queued.
                                _ModuleIdCh1 = hiddenModule.Id;
                                IsShowCH1 = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdCh1))
                            {
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdCh1));
                                // GetModuleInfo also sets IsEnableCH1 and CH1IsP again for the
                                // restored module.
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    // Inserted by ModuleId, so the restored card returns to its
                                    // place in the order. InsertModuleInfo adds nothing when five
                                    // cards are already shown.
                                    InsertModuleInfo(1, moduleInfo);
                                });
                                IsShowCH1 = true;
                                _ModuleIdCh1 = string.Empty;
                            }
                        }
                        break;
                    // Same toggle as CH1, for CH2 with ModuleId 2.
                    case "2":
                        if (IsShowCH2)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("CH2"));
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
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdCh2));
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(2, moduleInfo);
                                });
                                IsShowCH2 = true;
                                _ModuleIdCh2 = string.Empty;
                            }
                        }
                        break;
                    // Same toggle as CH1, for CH3 with ModuleId 3.
                    case "3":
                        if (IsShowCH3)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("CH3"));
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
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdCh3));
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(3, moduleInfo);
                                });
                                IsShowCH3 = true;
                                _ModuleIdCh3 = string.Empty;
                            }
                        }
                        break;
                    // Same toggle as CH1, for CH4 with ModuleId 4.
                    case "4":
                        if (IsShowCH4)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("CH4"));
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
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdCh4));
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(4, moduleInfo);
                                });
                                IsShowCH4 = true;
                                _ModuleIdCh4 = string.Empty;
                            }
                        }
                        break;
                    // Same toggle as CH1, for CH5 with ModuleId 5.
                    case "5":
                        if (IsShowCH5)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("CH5"));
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
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdCh5));
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    InsertModuleInfo(5, moduleInfo);
                                });
                                IsShowCH5 = true;
                                _ModuleIdCh5 = string.Empty;
                            }
                        }
                        break;
                    // The virtual card is restored with Add instead of InsertModuleInfo, so it
                    // goes to the end of the list and is not held to the five-card count.
                    case "Virtual":
                        if (IsShowCHVirtual)
                        {
                            var hiddenModule = ModuleInfoList.FirstOrDefault(m => m != null && m.ChannelName.Equals("Virtual"));
                            if (hiddenModule != null)
                            {
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Remove(hiddenModule);
                                });
                                _ModuleIdChVirtual = hiddenModule.Id;
                                IsShowCHVirtual = false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_ModuleIdChVirtual))
                            {
                                var liveData = NngInteractiveFramework.NngModelDefine.Entity.LiveDataList.FirstOrDefault(m => m.Id.Equals(_ModuleIdChVirtual));
                                var moduleInfo = GetModuleInfo(liveData);
                                DispatcherInvoke(() =>
                                {
                                    ModuleInfoList.Add(moduleInfo);
                                });
                                IsShowCHVirtual = true;
                                _ModuleIdChVirtual = string.Empty;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps ModuleInfoList in ascending ModuleId order. moduleId is the card's ModuleId,
        /// not a list position. The card goes before the first card with a larger ModuleId, or at
        /// the end. Example: ids [1, 3, 99] plus 2 gives [1, 2, 3, 99]. With five cards present
        /// nothing is inserted.
        /// </summary>
        private void InsertModuleInfo(int moduleId, ModuleInfo moduleInfo)
        {
            // An empty list takes the card directly.
            if (ModuleInfoList.Count == 0)
            {
                ModuleInfoList.Add(moduleInfo);
            }
            else if (ModuleInfoList.Count < 5)
            {
                // A card whose ModuleId equals an existing one goes after it, because only a
                // strictly larger ModuleId stops the scan.
                for (var i = 0; i < ModuleInfoList.Count; i++)
                {
                    if (ModuleInfoList[i].ModuleId > moduleId)
                    {
                        ModuleInfoList.Insert(i, moduleInfo);
                        return;
                    }
                }
                ModuleInfoList.Add(moduleInfo);
            }
        }

        /// <summary>
        /// The dialog starts from the current lock state. When it returns true, the chosen state is
        /// stored in the framework and, while connected, sent to the service. A lock screen is
        /// opened only if none is showing.
        /// </summary>
        public override void ControlCenter()
        {
            ControlCenterViewModel controlCenterVM = new ControlCenterViewModel(true, IsLockScreen);
            var result = _uiVisualizer.ShowDialog("ControlCenterWindow", controlCenterVM);
            if ((bool)result)
            {
                NngInteractiveFramework.NngModelDefine.Entity.IsScreenLock = controlCenterVM.IsLockScreen;
                if (NngClient.Entity.IsInitialize)
                    NngClient.Entity.ReqSendAndyRecv<NngScreenLock>(MethodName.SetScreenLock, new NngScreenLock() { IsLocked = controlCenterVM.IsLockScreen });
                if (IsLockScreen == false && lockscreenVM == null && controlCenterVM.IsLockScreen == true)
                {
                    IsLockScreen = controlCenterVM.IsLockScreen;
                    lockscreenVM = new LockScreenViewModel();
                    DispatcherInvoke(() =>
                    {
                        // The lock dialog returning true unlocks the screen: the unlock is sent
                        // while connected and the local lock state is cleared so that a later lock
                        // can open a new dialog.
                        var result2 = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
                        if ((bool)result2)
                        {
                            if (NngClient.Entity.IsInitialize)
                                NngClient.Entity.ReqSendAndyRecv<NngScreenLock>(MethodName.SetScreenLock, new NngScreenLock() { IsLocked = false });
                            IsLockScreen = false;
                            lockscreenVM = null;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Handles lock changes reported by the service. A lock while unlocked opens a new lock
        /// screen, and an unlock while locked closes the current one. A repeated event for the
        /// current state is ignored. IsLockScreen is taken from the framework's IsScreenLock, not
        /// from the argument.
        /// </summary>
        private void ScreenLockChange(bool isLock)
        {
            if (isLock == true && IsLockScreen == false)
            {
                IsLockScreen = NngInteractiveFramework.NngModelDefine.Entity.IsScreenLock;
                lockscreenVM = new LockScreenViewModel();
                // The dialog is opened by a pool thread through DispatcherInvoke, so this handler
                // returns without waiting for it to close.
                Task.Run(() =>
                {
                    DispatcherInvoke(ShowChangedLockScreen);
                });
            }
            else if (isLock == false && IsLockScreen == true)
            {
                IsLockScreen = NngInteractiveFramework.NngModelDefine.Entity.IsScreenLock;
                // Asks the open lock screen to close with a true result. The null check covers a
                // lock screen that was never created.
                lockscreenVM?.RaiseCloseRequest(true);
                lockscreenVM = null;
            }
        }

        /// <summary>
        /// Used for a lock found during startup. A true result sends the unlock while connected and
        /// clears the lock state, the same as ShowChangedLockScreen.
        /// </summary>
        private void ShowStartupLockScreen()
        {
            var result2 = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
            if ((bool)result2)
            {
                if (NngClient.Entity.IsInitialize)
                    NngClient.Entity.ReqSendAndyRecv<NngScreenLock>(MethodName.SetScreenLock, new NngScreenLock() { IsLocked = false });
                IsLockScreen = false;
                lockscreenVM = null;
            }
        }

        /// <summary>
        /// Used for a lock reported through ScreenLockChange. A result other than true leaves
        /// IsLockScreen and lockscreenVM set.
        /// </summary>
        private void ShowChangedLockScreen()
        {
            var result2 = _uiVisualizer.ShowDialog("LockScreenWindow", lockscreenVM);
            if ((bool)result2)
            {
                if (NngClient.Entity.IsInitialize)
                    NngClient.Entity.ReqSendAndyRecv<NngScreenLock>(MethodName.SetScreenLock, new NngScreenLock() { IsLocked = false });
                IsLockScreen = false;
                lockscreenVM = null;
            }
        }
    }
}
