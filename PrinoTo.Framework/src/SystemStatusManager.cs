/*
 * Keeps a single observable view model of device status for bindings: time and date, USB drive,
 * Ethernet, WLAN, battery, adapter, volume and Zigbee settings. The private constructor first
 * reads initial USB, WLAN and adapter state, then starts one-shot timers, a background polling
 * thread and a battery-update subscription, all reading the shared NngInteractiveFramework entity.
 * Each timer callback reschedules itself at its end, so a callback never overlaps its own next
 * run. USB insert and remove notifications keep a private drive list in step and raise
 * UDiskInsterted and UDiskRemoved. Dispose cancels the shared token so timers that check it stop
 * rescheduling.
 */
using PrinoTo.Configuration;
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Utils;
using PrinoTo.Windows.Mvvm;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selbera.Log;
using NAudio.CoreAudioApi;

namespace PrinoTo.Framework
{
    /// <summary>
    /// Status properties raise change notifications through SetPropertyValue, so views bound to
    /// Instance update as the timers and handlers write them.
    /// </summary>
    public class SystemStatusManager : ViewModel
    {
        private bool _IsChineseInputMethod;
        public bool IsChineseInputMethod
        {
            get { return _IsChineseInputMethod; }
            set { SetPropertyValue(ref _IsChineseInputMethod, value, () => IsChineseInputMethod); }
        }

        #region 属性

        private  static SystemStatusManager _Instance;
        /// <summary>
        /// Created lazily on first access; that first access runs the constructor, which reads
        /// device state and starts every timer and the volume thread.
        /// </summary>
        public static SystemStatusManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new SystemStatusManager();
                return _Instance;
            }
        }


        public object Lock = new object();
        /// <summary>
        /// Reschedule delays in milliseconds: the clock refreshes every second; WLAN, Ethernet,
        /// Zigbee and the volume loop use two seconds.
        /// </summary>
        private int _OneSecondInterval = 1000;
        private int _TwoSecondInterval = 2000;

        /// <summary>
        /// Cancelled only in Dispose; the time, WLAN and Zigbee callbacks check it before
        /// rescheduling, so cancelling ends their cycles.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Each timer is created without a period and re-armed with Change(due, Infinite) at the
        /// end of its callback, giving a fixed gap after each run rather than a fixed rate.
        /// </summary>
        private Timer _WIFIStatusTimer;
        private Timer _EthernetStatusTimer;
        private Timer _SystemTimeTimer;
        private Timer _BatteryStatusTimer;
        private Timer _RemoteDesktopStatusTimer;
        private Timer _ZigbeeStatusTimer;
        /// <summary>
        /// A dedicated background thread, not a timer, because RefreshVoice loops forever with
        /// Thread.Sleep and keeps its audio device between passes.
        /// </summary>
        private Thread _VoiceStatusTimer;


        private string _CurrentTime;
        //当前系统时间
        public string CurrentTime
        {
            get { return _CurrentTime; }
            set
            {
                SetPropertyValue(ref _CurrentTime, value, () => CurrentTime);
            }
        }

        private string _CurrentDate;

        public string CurrentDate
        {
            get { return _CurrentDate; }
            private set
            {
                SetPropertyValue(ref _CurrentDate, value, "CurrentDate");
            }
        }



        #region U盘

        /// <summary>
        /// True while at least one removable drive is known; set by UDiskInit and the USB insert
        /// and remove handlers.
        /// </summary>
        private bool _UDiskIsOnline;
        public bool UDiskIsOnline
        {
            get => _UDiskIsOnline;
            set
            {
                SetPropertyValue(ref _UDiskIsOnline, value, "UDiskIsOnline");
            }
        }



        /// <summary>
        /// Set from the write probe in CheckUDiskIsNeedRepair, or to true directly when an inserted
        /// disk reports no root; RepairUDisk acts only when this is true.
        /// </summary>
        private bool _UDiskIsNeedRepair;
        public bool UDiskIsNeedRepair
        {
            get { return _UDiskIsNeedRepair; }
            set
            {
                SetPropertyValue(ref _UDiskIsNeedRepair, value, () => UDiskIsNeedRepair);
            }
        }



        /// <summary>
        /// Drive root such as "E:\", or empty when no drive is usable; RepairUDisk requires it to
        /// be a bare drive letter form.
        /// </summary>
        private string _UDiskDrive;
        //U盘盘符
        public string UDiskDrive
        {
            get => _UDiskDrive;
            set
            {
                SetPropertyValue(ref _UDiskDrive, value, "UDiskDrive");
            }
        }
        /// <summary>
        /// Icon name for the USB indicator, switched among open, close and repair images by the
        /// handlers and the probe.
        /// </summary>
        private string _UDiskConnection = "usb_Open_DrawingImage";
        public string UDiskConnection
        {
            get => _UDiskConnection;
            set
            {
                SetPropertyValue(ref _UDiskConnection, value, "UDiskConnection");
            }
        }


        /// <summary>
        /// Known removable drives; entries from UDiskInit carry only a Drive, entries from insert
        /// events also carry the PNP device id used to match removals.
        /// </summary>
        private List<UDiskInfo> _uDiskInfos = new List<UDiskInfo>();
        #endregion

        #region 以太网
        private bool _EthernetIsOnline;
        /// <summary>
        /// 以太网是否有网络
        /// </summary>
        public bool EthernetIsOnline
        {
            get { return _EthernetIsOnline; }
            set { SetPropertyValue(ref _EthernetIsOnline, value, () => EthernetIsOnline); }
        }

        /// <summary>
        /// Only written when the Ethernet list has two or more entries; with one entry it keeps its
        /// last value.
        /// </summary>
        private bool _Ethernet2IsOnline;
        public bool Ethernet2IsOnline
        {
            get { return _Ethernet2IsOnline; }
            set { SetPropertyValue(ref _Ethernet2IsOnline, value, () => Ethernet2IsOnline); }
        }


        private string _EthernetConnection = "internet1Disconnected_CC_DrawingImage";
        public string EthernetConnection
        {
            get { return _EthernetConnection; }
            set { SetPropertyValue(ref _EthernetConnection, value, () => EthernetConnection); }
        }

        private string _Ethernet2Connection = "internet2Disconnected_CC_DrawingImage";
        public string Ethernet2Connection
        {
            get { return _Ethernet2Connection; }
            set { SetPropertyValue(ref _Ethernet2Connection, value, () => Ethernet2Connection); }
        }

        /// <summary>
        /// Raised only on a false-to-true change of the matching online flag, so a cable that stays
        /// up fires once.
        /// </summary>
        public event EventHandler EthernetNetworkAvailable;
        public event EventHandler EthernetNetwork2Available;
        #endregion

        #region WIFI

        /// <summary>
        /// WLAN是否打开
        /// </summary>
        private bool _WiFiIsTurnOn;
        public bool WiFiIsTurnOn
        {
            get => _WiFiIsTurnOn;
            set => SetPropertyValue(ref _WiFiIsTurnOn, value, "WiFiIsTurnOn");
        }

        /// <summary>
        /// 当前是否已经连接WIFI
        /// </summary>
        private bool _WiFiIsConnected;
        public bool WiFiIsConnected
        {
            get => _WiFiIsConnected;
            set => SetPropertyValue(ref _WiFiIsConnected, value, "WiFiIsConnected");
        }

        private string _WifiName;

        public string WifiName
        {
            get { return _WifiName; }
            set { SetPropertyValue(ref _WifiName, value, () => WifiName); }
        }


        /// <summary>
        /// Icon name for WLAN signal, chosen from the reported strength in RefreshWiFiStatus.
        /// </summary>
        private string _WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";

        public string WiFiSignalStrength
        {
            get => _WiFiSignalStrength;
            set => SetPropertyValue(ref _WiFiSignalStrength, value, "WiFiSignalStrength");
        }
        #endregion

        #region 电池
        private bool _BatteryIsOnline;
        /// <summary>
        /// 电池是否在线
        /// </summary>
        public bool BatteryIsOnline
        {
            get => _BatteryIsOnline;
            set => SetPropertyValue(ref _BatteryIsOnline, value, "BatteryIsOnline");
        }



        private bool _BatteryIsDefault;

        public bool BatteryIsDefault
        {
            get { return _BatteryIsDefault; }
            set { SetPropertyValue(ref _BatteryIsDefault, value, () => BatteryIsDefault); }
        }


        /// <summary>
        /// 供电是否在充电
        /// </summary>
        private bool _BatteryIsCharging;
        public bool BatteryIsCharging
        {
            get => _BatteryIsCharging;
            set => SetPropertyValue(ref _BatteryIsCharging, value, "BatteryIsCharging");
        }


        /// <summary>
        /// True while the battery percentage is at or below _lowBatteryAllowance and not charging;
        /// its previous value tells RefreshBattery whether this is the first low reading.
        /// </summary>
        private bool _BatteryIsLowAllowance;

        public bool BatteryIsLowAllowance
        {
            get { return _BatteryIsLowAllowance; }
            set { SetPropertyValue(ref _BatteryIsLowAllowance, value, () => BatteryIsLowAllowance); }
        }

        /// <summary>
        /// Percentage text as reported by the battery entity; parsed with double.TryParse, so
        /// unparsable text skips the length and low-battery calculations.
        /// </summary>
        private string _BatteryAllowance;
        /// <summary>
        /// 供电剩余电量
        /// </summary>
        public string BatteryAllowance
        {
            get { return _BatteryAllowance; }
            set { SetPropertyValue(ref _BatteryAllowance, value, () => BatteryAllowance); }
        }


        /// <summary>
        /// Filled width of the battery gauge out of a total of 20: the percentage share when
        /// discharging, a stepping animation when charging below 100.
        /// </summary>
        private double _BatteryAllowanceLength;
        /// <summary>
        /// 供电剩余电量长度
        /// </summary>
        public double BatteryAllowanceLength
        {
            get { return _BatteryAllowanceLength; }
            set { SetPropertyValue(ref _BatteryAllowanceLength, value, () => BatteryAllowanceLength); }
        }
        
        /// <summary>
        /// Percentage at or below which the battery counts as low while not charging.
        /// </summary>
        private const double _lowBatteryAllowance = 10d;
        /// <summary>
        /// Lower percentage checked once the battery is already low, for the shutdown-prompt
        /// branch.
        /// </summary>
        private const double _lowBatteryShutDown = 5d;
        #endregion

        /// <summary>
        /// Default render endpoint used by RefreshVoice; fetched again on each pass while null.
        /// </summary>
        private MMDevice dev;
        private string _VoiceIcon;

        /// <summary>
        /// 音频图标
        /// </summary>
        public string VoiceIcon
        {
            get { return _VoiceIcon; }
            set { SetPropertyValue(ref _VoiceIcon, value, () => VoiceIcon); }
        }

        private int _VolumeSize;
        /// <summary>
        /// Converts the endpoint's 0 to 1 volume scalar into a 0 to 100 value.
        /// </summary>
        private readonly int _VolumeScale = 100;

        public int VolumeSize
        {
            get { return _VolumeSize; }
            set { SetPropertyValue(ref _VolumeSize, value, () => VolumeSize); }
        }

        /// <summary>
        /// Zigbee switch flag; no shown code writes it, RefreshZigbeeStatus only copies the PAN and
        /// channel ids.
        /// </summary>
        private bool _ZigbeeIsTurnOn;
        public bool ZigbeeIsTurnOn
        {
            get { return _ZigbeeIsTurnOn; }
            set { SetPropertyValue(ref _ZigbeeIsTurnOn, value, () => ZigbeeIsTurnOn); }
        }

        private string _ZigbeePanId;
        public string ZigbeePanId
        {
            get { return _ZigbeePanId; }
            set { SetPropertyValue(ref _ZigbeePanId, value, () => ZigbeePanId); }
        }

        private string _ZigbeeChannelId;
        public string ZigbeeChannelId
        {
            get { return _ZigbeeChannelId; }
            set { SetPropertyValue(ref _ZigbeeChannelId, value, () => ZigbeeChannelId); }
        }

        private string _ZigbeeName = "zigbee";
        public string ZigbeeName
        {
            get { return _ZigbeeName; }
            set { SetPropertyValue(ref _ZigbeeName, value, () => ZigbeeName); }
        }

        /// <summary>
        /// Set when the shutdown-prompt branch runs and cleared when the battery leaves the low
        /// state, so that branch runs at most once per low episode.
        /// </summary>
        private bool _isShowShutDownPrompt = false;
        /// <summary>
        /// Fraction of the charging animation: 0, 0.2, 0.4, 0.6, 0.8, 1, then back to 0, advanced
        /// once per battery update while charging.
        /// </summary>
        private double _changePercent = 0;

        #region 云端在线
        private bool _CloudServiceIsOnline;
        public bool CloudServiceIsOnline
        {
            get { return _CloudServiceIsOnline; }
            set { SetPropertyValue(ref _CloudServiceIsOnline, value, () => CloudServiceIsOnline); }
        }
        #endregion

        #region 蓝牙状态
        private bool _BluetoothIsOnline;
        public bool BluetoothIsOnline
        {
            get => _BluetoothIsOnline;
            set => SetPropertyValue(ref _BluetoothIsOnline, value, "BluetoothIsOnline");
        }


        private string _BluetoothConnection = "bluetooth_Close_DrawingImage";
        public string BluetoothConnection
        {
            get => _BluetoothConnection;
            set
            {
                SetPropertyValue(ref _BluetoothConnection, value, "BluetoothConnection");
            }
        }
        #endregion

        #endregion


        /// <summary>
        /// Initial state must be read before StartListener, since the first timer ticks and USB
        /// events compare against it.
        /// </summary>
        private SystemStatusManager()
        {
            InitStatusManager();
            StartListener();
        }

        /// <summary>
        /// UDiskInit is async void, so with a drive present it returns at its first await and the
        /// other initializers run before the write probe finishes.
        /// </summary>
        private void InitStatusManager()
        {
            UDiskInit();
            WLANInitialize();

            AdapterInitialize();
        }

        /// <summary>
        /// The token is created first because every callback checks it when rescheduling; a due
        /// time of zero runs each callback right away on a thread-pool thread.
        /// </summary>
        private void StartListener()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            _SystemTimeTimer = new Timer(RefreshTime);
            _SystemTimeTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            _WIFIStatusTimer = new Timer(RefreshWiFiStatus);
            _WIFIStatusTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            _EthernetStatusTimer = new Timer(RefreshEthernetStatus);
            _EthernetStatusTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            // Battery state is pushed by the entity event rather than polled, so RefreshBattery
            // runs on whatever thread raises it.
            NngInteractiveFramework.NngModelDefine.Entity.OnBatteryInfoUpdated += RefreshBattery;

            _ZigbeeStatusTimer = new Timer(RefreshZigbeeStatus);
            _ZigbeeStatusTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            // RefreshVoice takes an object parameter, so the thread uses the parameterized start
            // and Start passes null.
            _VoiceStatusTimer = new Thread(RefreshVoice);
            _VoiceStatusTimer.IsBackground = true;
            _VoiceStatusTimer.Start();
        }

        #region 更新

        /// <summary>
        /// Reads date and time text and formats from the shared system info entity, not the local
        /// clock; on a failed parse the shown time and date keep their old values.
        /// </summary>
        private void RefreshTime(object state)
        {
            try
            {
                string date_format = NngInteractiveFramework.NngModelDefine.Entity.NngSystemInfoEntity.DateFormat;
                string time_format = NngInteractiveFramework.NngModelDefine.Entity.NngSystemInfoEntity.TimeFormat;
                if (DateTime.TryParse(NngInteractiveFramework.NngModelDefine.Entity.NngSystemInfoEntity.DateTimeNowStr, out DateTime times))
                {
                    // Removing ":ss" drops seconds from the time format, e.g. "HH:mm:ss" becomes
                    // "HH:mm", so the one-second tick changes the text only each minute.
                    CurrentTime = times.ToString(time_format.Replace(":ss", ""));
                    CurrentDate = times.ToString(date_format);
                }

                // Adapter presence is refreshed every second from the DIO entity, while
                // AdapterInitialize reads the battery entity's IsOnline once at start.
                AdapterIsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngDIOEntity.IsAdapterOnline;
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }

            // Rescheduling sits outside the try so a failed read still keeps the clock ticking.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _SystemTimeTimer.Change(_OneSecondInterval, Timeout.Infinite);
            }
        }


        /// <summary>
        /// Both events carry a drive string, which is empty when an inserted disk reported no root.
        /// </summary>
        public event EventHandler<UDiskInstertedEventArgs> UDiskInsterted;
        public event EventHandler<UDiskRemovedEventArgs> UDiskRemoved;
        //U盘初始化
        private async void UDiskInit()
        {
            // Lists drives whose type is Removable at startup; when several exist, ordering by
            // name picks the first, e.g. "E:\" before "F:\".
            var allDirves = System.IO.DriveInfo.GetDrives();
            for (int i = 0; i < allDirves.Length; i++)
            {
                if (allDirves[i].DriveType == DriveType.Removable)
                {
                    _uDiskInfos.Add(new UDiskInfo
                    {
                        Drive = allDirves[i].Name
                    });
                }
            }
            if (_uDiskInfos != null && _uDiskInfos.Count > 0)
            {
                UDiskIsOnline = true;
                UDiskConnection = "usb_Open_DrawingImage";
                UDiskDrive = _uDiskInfos.OrderBy(p => p.Drive).FirstOrDefault().Drive;
                // Awaiting the probe means the insert event below and the subscriptions to USB
                // events run only after the probe completes.
                UDiskIsNeedRepair = await CheckUDiskIsNeedRepair(UDiskDrive);
                UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));
            }
            else
            {
                UDiskIsOnline = false;
                UDiskConnection = "usb_Close_DrawingImage";
            }
            // Subscribing after the startup scan means inserts and removals are handled by the
            // handlers below from here on.
            NngInteractiveFramework.NngModelDefine.Entity.UsbStorageInserted += UsbStorageInsertedHandler;
            NngInteractiveFramework.NngModelDefine.Entity.UsbStorageRemoved += UsbStorageRemovedHandler;
        }

        /// <summary>
        /// Updates the display only when no drive was online; an extra drive inserted while one is
        /// shown is only added to _uDiskInfos.
        /// </summary>
        private async void UsbStorageInsertedHandler(NngUsbStorageInserted e)
        {
            try
            {
                if (!UDiskIsOnline)
                {
                    // Property writes, the probe, the event and the sound run on the UI
                    // dispatcher; the async lambda returns at its await, so the list update below
                    // can run first.
                    DispatcherInvoke(new Action(async () =>
                    {
                        UDiskIsOnline = true;
                        UDiskConnection = "usb_Open_DrawingImage";
                        // A disk that reports no root is shown as needing repair with an empty
                        // drive, and UDiskInsterted still fires with that empty string.
                        if (e.DiskRoot.Count == 0)
                        {
                            UDiskDrive = string.Empty;
                            UDiskIsNeedRepair = true;
                            UDiskConnection = "usb_Repair_DrawingImage";
                        }
                        else
                        {
                            UDiskDrive = e.DiskRoot[0].ToString();
                            UDiskIsNeedRepair = await CheckUDiskIsNeedRepair(UDiskDrive);
                        }
                        UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));

                        SoundHelper.PlayDeviceOnline();
                    }));
                }
                // Adds the first reported root once, keyed by drive; the PNP device id is stored
                // so the removal handler can match it.
                if (e != null && e.DiskRoot != null
                   && e.DiskRoot.Count > 0
                   && !_uDiskInfos.Any(p => p.Drive == e.DiskRoot[0].ToString()))
                {
                    _uDiskInfos.Add(new UDiskInfo
                    {
                        Guid = e.PNPDeviceID,
                        Drive = e.DiskRoot[0].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // On any failure the USB state is reset to a closed icon with no drive and no
                // repair flag.
                UDiskDrive = string.Empty;
                UDiskIsNeedRepair = false;
                UDiskConnection = "usb_Close_DrawingImage";
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// First tries to match the removed device by PNP id; entries without a stored id, such as
        /// those from UDiskInit, are found instead by comparing with drives still present.
        /// </summary>
        private void UsbStorageRemovedHandler(NngUsbStorageDelete e)
        {
            try
            {
                if (_uDiskInfos.Any(p => p.Guid == e.PNPDeviceID))
                {
                    var removedDisks = _uDiskInfos.Where(p => p.Guid == e.PNPDeviceID).FirstOrDefault();
                    UDiskRemoved?.Invoke(this, new UDiskRemovedEventArgs(removedDisks.Drive));
                    _uDiskInfos.Remove(removedDisks);
                }
                else
                {
                    // Any known drive whose name no longer appears among current drives is treated
                    // as removed and reported one by one.
                    var allDirves = DriveInfo.GetDrives();
                    var removedDisks = _uDiskInfos.Where(p => !allDirves.ToList().Any(q => q.Name == p.Drive)).ToList();
                    foreach (var removeDisk in removedDisks)
                    {
                        UDiskRemoved?.Invoke(this, new UDiskRemovedEventArgs(removeDisk.Drive));
                        _uDiskInfos.Remove(removeDisk);
                    }
                }

                // If drives remain, the first by name becomes the shown drive and UDiskInsterted
                // is raised again for it, with the device-online sound.
                if (_uDiskInfos != null && _uDiskInfos.Count > 0)
                {
                    UDiskDrive = _uDiskInfos.OrderBy(p => p.Drive).FirstOrDefault().Drive;
                    UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));
                    SoundHelper.PlayDeviceOnline();
                }
                else
                {
                    // With no drives left, the flag, icon and drive are cleared; UDiskIsNeedRepair
                    // keeps its last value here.
                    UDiskIsOnline = false;

                    UDiskConnection = "usb_Close_DrawingImage";

                    UDiskDrive = string.Empty;
                }
            }
            catch (Exception ex)
            {
                UDiskDrive = string.Empty;
                UDiskIsNeedRepair = false;
                UDiskConnection = "usb_Close_DrawingImage";
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 必须检测是否可以修复
        /// </summary>
        /// <param name="drive"></param>
        private async Task<bool> CheckUDiskIsNeedRepair(string drive)
        {
            // Checks writability by creating and then deleting an empty file on the drive; the
            // file work is marshalled to the dispatcher from a pool task.
            try
            {
                await Task.Run(() =>
                {
                    DispatcherInvoke(() =>
                    {
                        // A millisecond timestamp name, e.g. "2024-01-01-03-04-05-123.txt" in
                        // shape, keeps the probe file apart from user files.
                        string name = DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss-fff") + ".txt";
                        string path = System.IO.Path.Combine(drive, name);
                        using (var stream = File.Create(path))
                        {

                        }
                        if (!File.Exists(path))
                        {
                            UDiskConnection = "usb_Repair_DrawingImage";
                            return true;
                        }
                        else
                        {
                            File.Delete(path);
                            return false;
                        }
                    });
                });
                // The value of the dispatched lambda is not passed out; once the awaited task
                // completes this path yields false.
                return false;
            }
            catch (Exception ex)
            {
                // Any exception during create or delete, e.g. a read-only or damaged file system,
                // sets the repair icon and yields true.
                UDiskConnection = "usb_Repair_DrawingImage";
                LogHelper.Exception(ex);
                return true;
            }
        }

        /// <summary>
        /// 修复U盘
        /// </summary>
        public bool RepairUDisk()
        {
            // Returns true when there is nothing to repair, so callers can treat true as "no
            // further action".
            if (UDiskIsOnline && UDiskIsNeedRepair)
            {
                // Only a bare drive letter with an optional trailing backslash, e.g. "E:" or
                // "E:\", may reach the command line; anything else returns false without running
                // it.
                if (string.IsNullOrEmpty(UDiskDrive) || !Regex.IsMatch(UDiskDrive, @"^[A-Za-z]:\\?$"))
                {
                    return false;
                }
                // Runs chkdsk with /f on the drive and returns the helper's result; the error text
                // is discarded.
                return CMDHelper.ExecuteCmd($"chkdsk {UDiskDrive} /f", out string error);
            }
            return true;
        }
        #endregion

        #region 以太网

        /// <summary>
        /// 更新网络状态
        /// </summary>
        private void RefreshEthernetStatus(object state)
        {
            // An empty or null list leaves all Ethernet state unchanged until the next tick.
            if (NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity != null && NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.Count > 0)
            {
                // With one adapter only the first entry is read, its IPEnabled flag taken as
                // online.
                if (NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.Count == 1)
                {
                    //获取以太网状态
                    bool ethernetIsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity[0].IPEnabled;

                    // The event check must come before the assignment; otherwise the old value
                    // would already be true and the transition would be missed.
                    if (!EthernetIsOnline && ethernetIsOnline)
                    {
                        EthernetNetworkAvailable?.Invoke(this, null);
                    }
                    EthernetIsOnline = ethernetIsOnline;
                    EthernetConnection = EthernetIsOnline ? "internet1_CC_DrawingImage" : "internet1Disconnected_CC_DrawingImage";

                    #region 以太网2 从来都不会被使用
                    // Only the icon is forced to disconnected; Ethernet2IsOnline is left as it
                    // was.
                    Ethernet2Connection = "internet2Disconnected_CC_DrawingImage";
                    #endregion
                }
                else if (NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity.Count > 1)
                {
                    //获取以太网状态
                    bool ethernet1IsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity[0].IPEnabled;

                    if (!EthernetIsOnline && ethernet1IsOnline)
                    {
                        EthernetNetworkAvailable?.Invoke(this, null);
                    }
                    EthernetIsOnline = ethernet1IsOnline;
                    EthernetConnection = EthernetIsOnline ? "internet1_CC_DrawingImage" : "internet1Disconnected_CC_DrawingImage";

                    // With two or more adapters only the first two entries are used, each with its
                    // own transition event.
                    bool ethernet2IsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngEthernetListEntity[1].IPEnabled;

                    if (!Ethernet2IsOnline && ethernet2IsOnline)
                    {
                        EthernetNetwork2Available?.Invoke(this, null);
                    }
                    Ethernet2IsOnline = ethernet2IsOnline;
                    Ethernet2Connection = Ethernet2IsOnline ? "internet2_CC_DrawingImage" : "internet2Disconnected_CC_DrawingImage";
                }
            }
            // Reschedules two seconds after each run.
            _EthernetStatusTimer.Change(_TwoSecondInterval, Timeout.Infinite);
        }
        #endregion

        #region WIFI

        /// <summary>
        /// 初始化WLAN状态
        /// </summary>
        private void WLANInitialize()
        {
            // A non-empty interface GUID means a wireless adapter exists; only then is the
            // entity's on/off flag used.
            if (!string.IsNullOrEmpty(NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WlanInterfaceGuid))
            {
                WiFiIsTurnOn = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WlanIsTurnOn;
            }
            else
            {
                WiFiIsTurnOn = false;
            }
        }

        /// <summary>
        /// 更新WIFI状态
        /// </summary>
        private void RefreshWiFiStatus(object state)
        {
            try
            {
                if (!string.IsNullOrEmpty(NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WlanInterfaceGuid))
                {
                    // Here the presence of an interface GUID alone marks WLAN as on, whatever the
                    // entity's on/off flag says.
                    if (!WiFiIsTurnOn)
                    {
                        WiFiIsTurnOn = true;
                    }


                    if (NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WiFiIsConnected)
                    {
                        WiFiIsConnected = true;
                        WifiName = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.WifiName;
                        uint signalStrength = NngInteractiveFramework.NngModelDefine.Entity.NngWifiEntity.SignalStrength;

                        // Strength buckets: 0 gives level 0, 1 to 25 level 1, 26 to 50 level 2, 51
                        // to 75 level 3, above 75 level 4; e.g. 40 maps to Strength2.
                        if (signalStrength == 0)
                            WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                        else if (signalStrength > 0 && signalStrength <= 25)
                            WiFiSignalStrength = "wifi_Open_Strength1_DrawingImage";
                        else if (signalStrength > 25 && signalStrength <= 50)
                            WiFiSignalStrength = "wifi_Open_Strength2_DrawingImage";
                        else if (signalStrength > 50 && signalStrength <= 75)
                            WiFiSignalStrength = "wifi_Open_Strength3_DrawingImage";
                        else
                            WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";

                    }
                    else
                    {
                        // Not connected: the name falls back to "WLAN" and the closed icon
                        // replaces the strength icon.
                        WiFiIsConnected = false;
                        WifiName = "WLAN";
                        WiFiSignalStrength = "wifi_Close_DrawingImage";
                    }
                }
                else//未安装无线网卡
                {
                    // No adapter: every WLAN field is reset the same way as when disconnected,
                    // plus the on flag cleared.
                    WiFiIsTurnOn = false;
                    WiFiIsConnected = false;
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Close_DrawingImage";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }

            // The check sits after the catch so an error in one read does not stop polling.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _WIFIStatusTimer.Change(_TwoSecondInterval, Timeout.Infinite);
            }
        }

        private void ConnectLastPoint()
        {

        }
        #endregion

        #region 电池

        /// <summary>
        /// Runs on each battery-entity update; the gauge, low-battery state and default flag are
        /// all derived from the three values read first.
        /// </summary>
        private void RefreshBattery()
        {
            try
            {
                BatteryIsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.IsOnline;
                BatteryAllowance = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.AvailablePercent;
                BatteryIsCharging = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.IsCharging;

                // Discharging: the gauge length is the percentage share of 20, e.g. 45 percent
                // gives 20 × 0.45 = 9.
                if (!BatteryIsCharging && double.TryParse(BatteryAllowance, out double batteryAllowanceLength))
                {
                    //油量显示区域总长度：20 
                    BatteryAllowanceLength = 20 * (batteryAllowanceLength / 100);
                }
                else if (BatteryIsCharging && double.TryParse(BatteryAllowance, out double batteryAllowance) && batteryAllowance < 100)
                {
                    // Charging below 100: each update advances the step, so successive lengths are
                    // 0, 4, 8, 12, 16, 20, then 0 again.
                    switch (_changePercent)
                    {
                        case 0:
                            _changePercent = 0.2;
                            break;
                        case 0.2:
                            _changePercent = 0.4;
                            break;
                        case 0.4:
                            _changePercent = 0.6;
                            break;
                        case 0.6:
                            _changePercent = 0.8;
                            break;
                        case 0.8:
                            _changePercent = 1;
                            break;
                        case 1:
                            _changePercent = 0;
                            break;
                        default:
                            break;
                    }
                    BatteryAllowanceLength = 20 * _changePercent;
                }
                else//如果在满电状态，亮起全部的油箱长度
                {
                    // Reached when charging at 100 or above, or when the percentage does not
                    // parse; the gauge is shown full and the animation restarts from full.
                    _changePercent = 1;
                    BatteryAllowanceLength = 20 * _changePercent;
                }

                // Low state needs a parsable percentage at or below 10 and no charging; e.g. 8
                // percent discharging is low, 8 percent charging is not.
                if (double.TryParse(BatteryAllowance, out double batteryIsLowAllowance) && batteryIsLowAllowance <= _lowBatteryAllowance && !BatteryIsCharging)//_lowBatteryAllowance = 10
                {
                    // BatteryIsLowAllowance still holds the previous update's value here, so this
                    // branch marks the first low reading.
                    if (!BatteryIsLowAllowance)
                    {
                        DispatcherBeginInvoke(() =>
                        {
                        });
                    }
                    else if (!_isShowShutDownPrompt && BatteryIsLowAllowance && batteryIsLowAllowance <= _lowBatteryShutDown && SystemConfig.TargetHost == TargetHost.RockyMusic)
                    {
                        // Entered only on a later low reading at or below 5 percent, when the
                        // configured target host is RockyMusic.
                        _isShowShutDownPrompt = true;
                        DispatcherBeginInvoke(() =>
                        {
                        });
                    }
                    // Set after the checks above so that they see the previous update's value.
                    BatteryIsLowAllowance = true;
                }
                else
                {
                    _isShowShutDownPrompt = false;
                    BatteryIsLowAllowance = false;
                }

                // The default look applies only when neither charging nor low.
                if (!BatteryIsCharging && !BatteryIsLowAllowance)
                {
                    BatteryIsDefault = true;
                }
                else
                {
                    BatteryIsDefault = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        #endregion

        #region 声音和音量
        /// <summary>
        /// Polls the default playback endpoint every two seconds for mute and master volume; an
        /// exception ends the loop and the thread for good.
        /// </summary>
        private void RefreshVoice(object state)
        {
            try
            {
                MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
                dev = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                while (true)
                {
                    // While no endpoint is held, it asks again on each pass, so a device that
                    // appears later is picked up.
                    if (dev != null)
                    {
                        if (dev.AudioEndpointVolume.Mute)
                        {
                            VoiceIcon = "control_voice0DrawingImage";
                            VolumeSize = 0;
                        }
                        else
                        {
                            // The 0 to 1 scalar is scaled to 0 to 100; e.g. 0.5 gives 50, which
                            // falls in the 33 to 66 band and shows voice2.
                            float volume = dev.AudioEndpointVolume.MasterVolumeLevelScalar * _VolumeScale;
                            // The cast truncates, so 0.999 becomes 99.9 for the icon but 99 for
                            // VolumeSize; from 99 the icon is voice4.
                            VolumeSize = (int)volume;
                            if (volume == 0f)
                            {
                                VoiceIcon = "control_voice0DrawingImage";
                            }
                            else if (volume > 0f && volume < 33f)
                            {
                                VoiceIcon = "control_voice1DrawingImage";
                            }
                            else if (volume >= 33f && volume < 66f)
                            {
                                VoiceIcon = "control_voice2DrawingImage";
                            }
                            else if (volume >= 66f && volume < 99f)
                            {
                                VoiceIcon = "control_voice3DrawingImage";
                            }
                            else
                            {
                                VoiceIcon = "control_voice4DrawingImage";
                            }
                        }
                        Thread.Sleep(_TwoSecondInterval);//休眠
                    }
                    else
                    {
                        dev = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                        Thread.Sleep(_TwoSecondInterval);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }
        #endregion

        #region zigbee

        /// <summary>
        /// Copies the PAN and channel ids from the user configuration as text every two seconds.
        /// </summary>
        private void RefreshZigbeeStatus(object state)
        {
            try
            {
                ZigbeePanId = UserConfig.Instance.ZigBeePanId.ToString();
                ZigbeeChannelId = UserConfig.Instance.ZigBeeChannelId.ToString();
            }
            catch (Exception e)
            {
                LogHelper.Exception(e);
            }

            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _ZigbeeStatusTimer.Change(_TwoSecondInterval, Timeout.Infinite);
            }
        }
        #endregion

        /// <summary>
        /// Cancelling the token stops the time, WLAN and Zigbee timers at their next reschedule;
        /// the battery handler is detached before base disposal.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }

            NngInteractiveFramework.NngModelDefine.Entity.OnBatteryInfoUpdated -= RefreshBattery;
            base.Dispose(isDisposing);
        }

        #region 适配器在线

        /// <summary>
        /// Written at startup from the battery entity and then every second from the DIO entity in
        /// RefreshTime.
        /// </summary>
        private bool _AdapterIsOnline;
        /// <summary>
        /// 供电是否在线
        /// </summary>
        public bool AdapterIsOnline
        {
            get => _AdapterIsOnline;
            set => SetPropertyValue(ref _AdapterIsOnline, value, "AdapterIsOnline");
        }

        private void AdapterInitialize()
        {
            AdapterIsOnline = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.IsOnline;
        }

        #endregion



    }

    /// <summary>
    /// PNP device id and drive root of a known removable drive; Guid stays null for drives found by
    /// the startup scan.
    /// </summary>
    public class UDiskInfo
    {
        public string Guid { get; set; }
        public string Drive { get; set; }
    }

    public class UDiskInstertedEventArgs : EventArgs
    {
        public string Driver { get; set; }
        public UDiskInstertedEventArgs(string text)
        {
            Driver = text;
        }
    }

    public class UDiskRemovedEventArgs : EventArgs
    {
        public string Driver { get; set; }
        public UDiskRemovedEventArgs(string text)
        {
            Driver = text;
        }
    }
}
