/*
 * This view model backs a battery and power settings window. Its constructor reads the low power
 * timeouts and screen brightness from the device, then subscribes to battery updates on Entity;
 * OnClosed removes that subscription. Each of the three timeout commands opens a selection dialog,
 * stores the chosen entry, recalculates which options are enabled and sends all three timeouts in
 * one SetLowPower request. The brightness commands step the value through CurrentBrightness, whose
 * setter sends it to the device and saves it to the user config. Each battery update is turned
 * into the text and flags that the view binds to.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Framework.AttachArgs;
using PrinoTo.Framework.Constants;
using PrinoTo.Framework.MVVM;
using PrinoTo.Software;
using PrinoTo.Utils;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using Nng;
using static NngInteractiveFramework.NngModelDefine;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using LowPowerTimeMode = PrinoTo.Models.LowPowerTimeMode;
using ZALVOTRA.NngComm.BusinessModel.Peripherals;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The view model is exported under the same name as the class.
    /// </summary>
    [ExportViewModel("BatteryManagementViewModel")]
    public class BatteryManagementViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Holds the last brightness the device accepted, or the value read in InitValue. It stays
        /// 0 on hosts other than ARM, because only ARM hosts read or send brightness.
        /// </summary>
        private double _currentBrightness;
        /// <summary>
        /// Status text for the battery. It is written only by OnBatteryInfoUpdated.
        /// </summary>
        private string _TimeOfBattery;
        /// <summary>
        /// These three flags start as true, and this class only reads and writes them through their
        /// properties.
        /// </summary>
        private bool _backLightState = true;
        private bool _dormancyState = true;
        private bool _shutDownState = true;
        /// <summary>
        /// The selected timeout entries. The ItemId of each is the number of seconds sent to the
        /// device in SetLowPower, with -1 meaning never.
        /// </summary>
        private LowPowerTimeMode _backLightValue;
        private LowPowerTimeMode _dormancyValue;
        private LowPowerTimeMode _shutDownValue;
        /// <summary>
        /// Step used by both brightness commands. Their results are clamped to the range 0 to 100.
        /// </summary>
        private int _brightnessRate = 5;
        private string _batterySoc;
        private bool _IsCharging;
        private bool _IsFullCharging;
        private bool _IsShowBattery = true;
        /// <summary>
        /// The enable flags stay true until InitValue calls UpdateEnergyConservationEnableState,
        /// which recalculates them from the loaded timeouts.
        /// </summary>
        private bool _IsBacklightEnable = true;
        private bool _IsDormancyEnable = true;
        private bool _IsShutDownEnable = true;

        /// <summary>
        /// Runs IncreaseBrightness, which does nothing on hosts other than ARM.
        /// </summary>
        public IDelegateCommand IncreaseBrightnessCommand { get; private set; }

        public IDelegateCommand ReduceBrightnessCommand { get; private set; }

        /// <summary>
        /// The three timeout commands take a bool parameter, and each handler opens its dialog only
        /// when that parameter is true.
        /// </summary>
        public IDelegateCommand AutoCloseBackLightCommand { get; private set; }

        public IDelegateCommand AutoDormancyCommand { get; private set; }

        public IDelegateCommand AutoShutDownCommand { get; private set; }

        /// <summary>
        /// The handler ignores the mouse event arguments it receives.
        /// </summary>
        public IDelegateCommand OpenBatteryParameterCommand { get; private set; }

        /// <summary>
        /// Bound to the brightness control and also set by the step commands. The getter returns
        /// the last value the device accepted, not the last value requested.
        /// </summary>
        public double CurrentBrightness
        {
            get => _currentBrightness;
            set
            {
                // Brightness is only sent to the device on ARM hosts; elsewhere the setter ignores
                // the value. The value is truncated to int before sending, so 42.7 becomes 42.
                if (_currentBrightness != value && SystemConfig.TargetHost == TargetHost.ARM)
                {
                    var _value = (int)value;
                    var result = SetBackLightBrightness(_value);

                    // The backing field and the saved config change only after the device accepts
                    // the value, so on failure the stored brightness stays as it was.
                    if (result)
                    {
                        //保存屏幕背光亮度
                        UserConfig.Instance.ScreenBrightness = _value;
                        UserConfig.Instance.Save(); //保存配置
                        // Stores the truncated int, so a control that set 42.7 reads back 42 after
                        // the change notification.
                        SetPropertyValue(ref _currentBrightness, _value);
                    }
                }
            }
        }
        public string TimeOfBattery
        {
            get
            {
                return _TimeOfBattery;
            }
            set
            {
                SetPropertyValue(ref _TimeOfBattery, value, () => TimeOfBattery);
            }
        }
        /// <summary>
        /// Exposed for binding only; nothing in this class reads it.
        /// </summary>
        public bool BackLightState
        {
            get => _backLightState;
            set
            {
                SetPropertyValue(ref _backLightState, value);
            }
        }

        /// <summary>
        /// The current auto backlight entry. It is set in InitValue and after the dialog is
        /// confirmed, and UpdateEnergyConservationEnableState compares it with the default entry.
        /// </summary>
        public LowPowerTimeMode BackLightValue
        {
            get => _backLightValue;
            set
            {
                SetPropertyValue(ref _backLightValue, value);
            }
        }
        public bool DormancyState
        {
            get => _dormancyState;
            set
            {
                SetPropertyValue(ref _dormancyState, value);
            }
        }

        /// <summary>
        /// The current auto sleep entry. Its ItemId goes into AutoSleepTimeoutSeconds, and a
        /// default value here disables the shutdown option.
        /// </summary>
        public LowPowerTimeMode DormancyValue
        {
            get => _dormancyValue;
            set
            {
                SetPropertyValue(ref _dormancyValue, value);
            }
        }
        public bool ShutDownState
        {
            get => _shutDownState;
            set
            {
                SetPropertyValue(ref _shutDownState, value);
            }
        }

        /// <summary>
        /// The current auto shutdown entry. Its ItemId goes into AutoPowerOffSeconds, and it
        /// affects no other option's enable state.
        /// </summary>
        public LowPowerTimeMode ShutDownValue
        {
            get => _shutDownValue;
            set
            {
                SetPropertyValue(ref _shutDownValue, value);
            }
        }
        /// <summary>
        /// 电池剩余信息
        /// </summary>
        public string BatterySoc
        {
            get => _batterySoc;
            set
            {
                SetPropertyValue(ref _batterySoc, value);
            }
        }

        /// <summary>
        /// 正在充电
        /// </summary>
        public bool IsCharging
        {
            get
            {
                return _IsCharging;
            }
            set
            {
                SetPropertyValue(ref _IsCharging, value, () => IsCharging);
            }
        }

        /// <summary>
        /// 已充满电
        /// </summary>
        public bool IsFullCharging
        {
            get
            {
                return _IsFullCharging;
            }
            set
            {
                SetPropertyValue(ref _IsFullCharging, value, () => IsFullCharging);
            }
        }
        /// <summary>
        /// 显示电池剩余电量
        /// </summary>
        public bool IsShowBattery
        {
            get
            {
                return _IsShowBattery;
            }
            set
            {
                SetPropertyValue(ref _IsShowBattery, value, () => IsShowBattery);
            }
        }
        /// <summary>
        /// 自动关闭界面背光是否可用
        /// </summary>
        public bool IsBacklightEnable
        {
            get
            {
                return _IsBacklightEnable;
            }
            set
            {
                SetPropertyValue(ref _IsBacklightEnable, value, () => IsBacklightEnable);
            }
        }
        /// <summary>
        /// 自动休眠是否可用
        /// </summary>
        public bool IsDormancyEnable
        {
            get
            {
                return _IsDormancyEnable;
            }
            set
            {
                SetPropertyValue(ref _IsDormancyEnable, value, () => IsDormancyEnable);
            }
        }
        /// <summary>
        /// 自动关机是否可用
        /// </summary>
        public bool IsShutDownEnable
        {
            get
            {
                return _IsShutDownEnable;
            }
            set
            {
                SetPropertyValue(ref _IsShutDownEnable, value, () => IsShutDownEnable);
            }
        }
        /// <summary>
        /// The commands are created first, and InitValue then sends the GetLowPower and GetBright
        /// requests from inside the constructor. The view model is therefore only usable once those
        /// requests return.
        /// </summary>
        public BatteryManagementViewModel()
        {
            IncreaseBrightnessCommand = new DelegateCommand(IncreaseBrightness);
            ReduceBrightnessCommand = new DelegateCommand(ReduceBrightness);
            AutoCloseBackLightCommand = new DelegateCommand<bool>(AutoCloseBackLight);
            AutoDormancyCommand = new DelegateCommand<bool>(AutoDormancy);
            AutoShutDownCommand = new DelegateCommand<bool>(AutoShutDown);
            // The parameter type is MouseButtonEventArgs, so the view must pass the mouse event as
            // the command parameter.
            OpenBatteryParameterCommand = new DelegateCommand<MouseButtonEventArgs>(OpenBatteryParameter);
            InitValue();
            // Subscribed after InitValue so battery updates only arrive once the low power values
            // are loaded; OnClosed removes the handler again.
            Entity.OnBatteryInfoUpdated += OnBatteryInfoUpdated;

        }

        /// <summary>
        /// The base close logic runs first. Removing the handler afterwards stops Entity from
        /// calling this window's OnBatteryInfoUpdated once it is closed.
        /// </summary>
        public override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Entity.OnBatteryInfoUpdated -= OnBatteryInfoUpdated;
        }
        private void InitValue()
        {
            // A single GetLowPower request returns all three timeouts in seconds.
            var lowPower = NngClient.Entity.ReqSendAndyRecv(MethodName.GetLowPower).GetNngModel<NngLowPower>();
            List<LowPowerTimeMode> autoBackLightList = GetAutoBackLightList();
            // Unknown second counts from the device fall back to the default entry rather than
            // adding a new option to the list.
            BackLightValue = GetCurrentLowPowerTimeMode(GetAutoBackLightList(), lowPower.AutoBacklightOffTimeSeconds);
            DormancyValue = GetCurrentLowPowerTimeMode(GetAutoDormancyList(), lowPower.AutoSleepTimeoutSeconds);
            ShutDownValue = GetCurrentLowPowerTimeMode(GetAutoShutDownList(), lowPower.AutoPowerOffSeconds);
            // Runs after all three values are assigned, so the flags reflect the loaded state. For
            // example, a backlight loaded as the default entry disables both sleep and shutdown.
            UpdateEnergyConservationEnableState();
            if (SystemConfig.TargetHost == TargetHost.ARM)
            {
                // Writes the field directly so that loading the current brightness does not send
                // it back to the device or save it to the config.
                _currentBrightness = GetBackLightBrightness();
            }
        }
        /// <summary>
        /// 获取当前时间对象
        /// </summary>
        private LowPowerTimeMode GetCurrentLowPowerTimeMode(List<LowPowerTimeMode> list, int id)
        {
            LanguageRes languageRes = GetLanguageHelper.GetCurrentLanguageResource();
            if (list == null || list.Count < 1)
            {
                return LowPowerTimeMode.GetDefaultValue();
            }
            // Exists has already confirmed a match, so FirstOrDefault returns the first matching
            // entry and not null. If ids were duplicated, the first entry would win.
            if (list.Exists(o => o.ItemId == id))
            {
                return list.FirstOrDefault(o => o.ItemId == id);
            }
            return LowPowerTimeMode.GetDefaultValue();
        }
        /// <summary>
        /// 自动关闭界面背光
        /// </summary>
        private List<LowPowerTimeMode> GetAutoBackLightList()
        {
            LanguageRes languageRes = GetLanguageHelper.GetCurrentLanguageResource();
            // ItemId is the timeout in seconds and -1 means never; it is the value sent to the
            // device. Labels are built from the current language on every call.
            return new List<LowPowerTimeMode>()
            {
                 new LowPowerTimeMode(-1,languageRes["Never"]??"",false),
                 new LowPowerTimeMode(30,"30"+languageRes["Second"],false),
                 new LowPowerTimeMode(60,"1"+languageRes["Minute"],false),
                 new LowPowerTimeMode(300,"5"+languageRes["Minute"],false),
                 new LowPowerTimeMode(900,"15"+languageRes["Minute"],false),
                 new LowPowerTimeMode(1800,"30"+languageRes["Minute"],false),
            };
        }
        /// <summary>
        /// 自动休眠
        /// </summary>
        private List<LowPowerTimeMode> GetAutoDormancyList()
        {
            LanguageRes languageRes = GetLanguageHelper.GetCurrentLanguageResource();
            return new List<LowPowerTimeMode>()
            {
                 new LowPowerTimeMode(-1,languageRes["Never"]??"",false),
                 new LowPowerTimeMode(120,"2"+languageRes["Minute"],false),
                 new LowPowerTimeMode(300,"5"+languageRes["Minute"],false),
                 new LowPowerTimeMode(900,"15"+languageRes["Minute"],false),
                 new LowPowerTimeMode(1800,"30"+languageRes["Minute"],false),
                 new LowPowerTimeMode(3600,"1"+languageRes["Hour"],false),
            };
        }
        /// <summary>
        /// 自动关机
        /// </summary>
        private List<LowPowerTimeMode> GetAutoShutDownList()
        {
            LanguageRes languageRes = GetLanguageHelper.GetCurrentLanguageResource();
            return new List<LowPowerTimeMode>()
            {
                 new LowPowerTimeMode(-1,languageRes["Never"]??"",false),
                 new LowPowerTimeMode(300,"5"+languageRes["Minute"],false),
                 new LowPowerTimeMode(900,"15"+languageRes["Minute"],false),
                 new LowPowerTimeMode(1800,"30"+languageRes["Minute"],false),
                 new LowPowerTimeMode(3600,"1"+languageRes["Hour"],false),
                 new LowPowerTimeMode(7200,"2"+languageRes["Hour"],false),
            };
        }
        /// <summary>
        /// Nothing happens when the command parameter is false. The device config is only sent
        /// after the dialog returns true.
        /// </summary>
        private async void AutoShutDown(bool obj)
        {
            if (obj)
            {
                var list = GetAutoShutDownList();
                var resource = LanguageHelper.LanguageResource;
                // The dialog opens with the current ShutDownValue selected and takes its title
                // from the AutomaticShutDown resource.
                var dialog = new SelectItemDialogViewModel<LowPowerTimeMode>(list, ShutDownValue, resource["AutomaticShutDown"].ToString());
                var result = await ShowMaterialDialog(dialog);
                // Any result that is not the bool true, such as a cancel, leaves the value, the
                // flags and the device unchanged.
                if (result is bool success && success)
                {
                    ShutDownValue = dialog.Result;
                    // The enable flags are recalculated before sending so the dependent options
                    // match the new value.
                    UpdateEnergyConservationEnableState();
                    // The set request carries all three timeouts together, so the two unchanged
                    // values are sent again from the current properties.
                    var model = new NngLowPower();
                    model.AutoBacklightOffTimeSeconds = BackLightValue.ItemId;
                    model.AutoSleepTimeoutSeconds = DormancyValue.ItemId;
                    model.AutoPowerOffSeconds = ShutDownValue.ItemId;
                    // The reply is not read, so the properties keep the new selection whatever the
                    // device answers.
                    NngClient.Entity.ReqSendAndyRecv(MethodName.SetLowPower, model);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as AutoShutDown, using the sleep list and DormancyValue. A false
        /// parameter does nothing.
        /// </summary>
        private async void AutoDormancy(bool obj)
        {
            if (obj)
            {
                var list = GetAutoDormancyList();
                var resource = LanguageHelper.LanguageResource;
                var dialog = new SelectItemDialogViewModel<LowPowerTimeMode>(list, DormancyValue, resource["AutomaticSleep"].ToString());
                var result = await ShowMaterialDialog(dialog);
                if (result is bool success && success)
                {
                    DormancyValue = dialog.Result;
                    UpdateEnergyConservationEnableState();
                    var model = new NngLowPower();
                    model.AutoBacklightOffTimeSeconds = BackLightValue.ItemId;
                    model.AutoSleepTimeoutSeconds = DormancyValue.ItemId;
                    model.AutoPowerOffSeconds = ShutDownValue.ItemId;
                    NngClient.Entity.ReqSendAndyRecv(MethodName.SetLowPower, model);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as AutoShutDown, using the backlight list and BackLightValue. A
        /// false parameter does nothing.
        /// </summary>
        private async void AutoCloseBackLight(bool obj)
        {
            if (obj)
            {
                var list = GetAutoBackLightList();
                var resource = LanguageHelper.LanguageResource;
                var dialog = new SelectItemDialogViewModel<LowPowerTimeMode>(list, BackLightValue, resource["AutoOffBacklight"].ToString());
                var result = await ShowMaterialDialog(dialog);
                if (result is bool success && success)
                {
                    BackLightValue = dialog.Result;
                    UpdateEnergyConservationEnableState();
                    var model = new NngLowPower();
                    model.AutoBacklightOffTimeSeconds = BackLightValue.ItemId;
                    model.AutoSleepTimeoutSeconds = DormancyValue.ItemId;
                    model.AutoPowerOffSeconds = ShutDownValue.ItemId;
                    NngClient.Entity.ReqSendAndyRecv(MethodName.SetLowPower, model);
                }
            }
        }
        /// <summary>
        /// Sleep and shutdown depend on the options before them: a default backlight value disables
        /// both, and a default sleep value disables shutdown. Backlight is always enabled.
        /// </summary>
        private void UpdateEnergyConservationEnableState()
        {
            // The backlight is checked first, so a default sleep value only matters once the
            // backlight has a non-default value. For example, a 5 minute backlight with a default
            // sleep value gives backlight and sleep enabled and shutdown disabled.
            if (BackLightValue == LowPowerTimeMode.GetDefaultValue())
            {
                IsBacklightEnable = true;
                IsDormancyEnable = false;
                IsShutDownEnable = false;
            }
            else if (DormancyValue == LowPowerTimeMode.GetDefaultValue())
            {
                IsBacklightEnable = true;
                IsDormancyEnable = true;
                IsShutDownEnable = false;
            }
            else
            {
                IsBacklightEnable = true;
                IsDormancyEnable = true;
                IsShutDownEnable = true;
            }
        }
        /// <summary>
        /// An unit not handled by the switch returns an empty string.
        /// </summary>
        private string GetEnergyConservationValue(TimeQuantumUnitEnum unit, string value)
        {
            var result = string.Empty;
            LanguageResource res = LanguageHelper.LanguageResource;
            switch (unit)
            {
                case TimeQuantumUnitEnum.None: result = res["Never"].ToString(); break;
                case TimeQuantumUnitEnum.Second: result = value + res["Second"].ToString(); break;
                case TimeQuantumUnitEnum.Minute: result = value + res["Minute"].ToString(); break;
                case TimeQuantumUnitEnum.Hour: result = value + res["Hour"].ToString(); break;
            }
            return result;
        }
        /// <summary>
        /// Does nothing on hosts other than ARM, where CurrentBrightness is never sent.
        /// </summary>
        private void ReduceBrightness()
        {
            if (SystemConfig.TargetHost == TargetHost.ARM)
            {
                // Steps by _brightnessRate (5) and stops at 0, for example 3 - 5 gives 0. Goes
                // through CurrentBrightness, so each step is sent to the device.
                var value = (int)CurrentBrightness - _brightnessRate;
                if (value < 0)
                {
                    value = 0;
                }
                // The int is widened to double. The setter then skips the device call when the
                // clamped value equals the current one, for example when reducing at 0.
                CurrentBrightness = value;
            }
        }
        /// <summary>
        /// Mirrors ReduceBrightness, except that it clamps at the top of the range.
        /// </summary>
        private void IncreaseBrightness()
        {
            if (SystemConfig.TargetHost == TargetHost.ARM)
            {
                // Stops at 100, for example 97 + 5 gives 100.
                var value = (int)CurrentBrightness + _brightnessRate;
                if (value > 100)
                {
                    value = 100;
                }

                CurrentBrightness = value;
            }
        }
        /// <summary>
        /// 打开电池参数界面
        /// </summary>
        /// <param name="obj"></param>
        private void OpenBatteryParameter(MouseButtonEventArgs obj)
        {
            // Each call creates a new parameter view model and shows it as a dialog in the window
            // registered as BatteryParameterWindow.
            var viewModel = new BatteryParameterViewModel();
            _uiVisualizer.ShowDialog("BatteryParameterWindow", viewModel);
        }
        /// <summary>
        /// 电池数据跟新
        /// </summary>
        private void OnBatteryInfoUpdated()
        {
            // Shows "0" when the device reports no percentage.
            BatterySoc = Entity.NngBatteryEntity.AvailablePercent ?? "0";
            LanguageResource res = LanguageHelper.LanguageResource;
            int timeU = 0;
            // Reset on every update before the checks below.
            IsFullCharging = false;
            // A running charge measurement takes priority over every other battery state,
            // including no battery detected.
            if (Entity.NngDIOEntity.IsStatisticalCharge)
            {
                TimeOfBattery = res["MeasuringBatteryPower"];
            }
            else if (Entity.NngBatteryEntity?.IsOnline ?? false)
            {
                if (Entity.NngBatteryEntity.IsCharging)
                {
                    IsCharging = true;
                    timeU = Entity.NngBatteryEntity.RemaiChargingTime;
                    TimeOfBattery = res["RemainingChargeTime"] + ":" + GetTimeStr(Entity.NngBatteryEntity.RemaiChargingTime_0x05);
                }
                else if (Entity.NngDIOEntity.IsAdapterOnline && Entity.NngBatteryEntity.ChargingCurrent < 10)
                {
                    IsCharging = false;
                    TimeOfBattery = res["BatteryFullyCharged"];
                }
                else
                {
                    IsCharging = false;
                    timeU = Entity.NngBatteryEntity.RemainRunningAverageTime;
                    TimeOfBattery = res["RemainingRunTime"] + ": " + GetTimeStr(timeU);
                }
            }
            else
            {
                // IsCharging is not assigned in this branch or in the measurement branch, so it
                // keeps its previous value.
                TimeOfBattery = res["NoBatteryDetected"];
            }
        }
        /// <summary>
        /// 转时间格式
        /// </summary>
        private string GetTimeStr(int time)
        {
            LanguageResource res = LanguageHelper.LanguageResource;
            int minute = time % 60;
            int hour = time / 60;
            // Negative input is shown as 0 in both parts.
            if (minute < 0)
            {
                minute = 0;
            }
            if (hour < 0)
            {
                hour = 0;
            }
            // The plural unit is used only for values above 1, so 0 and 1 take the singular.
            return CombineMultiLanguage(new List<string> { hour.ToString(), hour > 1 ? res["Hours"] : res["Hour"], minute.ToString(), minute > 1 ? res["Minutes"] : res["Minute"] });
        }
        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="value"></param>
        private bool SetBackLightBrightness(int value)
        {
            // Sends the requested brightness as an int that is already clamped by the callers when
            // it comes from the step commands.
            var model = new NngBright() { BrightValue = value };
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.SetBright, model)?.GetNngModel<NngBright>();
            // True only when the device replied and reported success; a missing reply counts as
            // failure.
            return reply != null && reply.IsOK;
        }
        /// <summary>
        /// 获取亮度
        /// </summary>
        private int GetBackLightBrightness()
        {
            // The null-conditional call means a missing reply becomes a null model instead of a
            // GetNngModel call on null.
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetBright)?.GetNngModel<NngBright>();
            // Returns 0 when the device gives no reply.
            return reply?.BrightValue ?? 0;
        }
    }
}
