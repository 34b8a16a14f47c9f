/*
 * Keeps one shared snapshot of device state (system info, digital I/O, power, Wi-Fi, Ethernet,
 * battery, RS232, GPIB) and turns incoming pub/sub messages and handler calls into events. Update
 * methods read a model from the message and either replace an entity outright or copy its fields,
 * raising change events only when a watched value differs. Live data goes through a background
 * thread that is started on first use and raises LiveDataReceived whenever it is signalled. Most
 * handler methods just forward to their event on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace NngInteractiveFramework
{
    public class NngModelDefine
    {
        /// <summary>
        /// UpdateSystemInfoHandle copies fields into this instance rather than replacing it, so the
        /// properties below always read through the same object.
        /// </summary>
        public NngSystemInfo NngSystemInfoEntity = new NngSystemInfo();
        private Thread _LiveDataThread = null;
        /// <summary>
        /// Auto-reset, so each Set releases the worker for one pass; several Sets before it wakes
        /// collapse into a single pass.
        /// </summary>
        private readonly AutoResetEvent _LiveDataAutoResetEvent = new AutoResetEvent(false);
        private int _shutDownSecond = 2;
        private DateTime _InitialTime = default(DateTime);
        public NngDIO NngDIOEntity = new NngDIO();
        public NngPower NngPowerEntity = new NngPower();
        public NngWifi NngWifiEntity = new NngWifi();
        public List<NngEthernet> NngEthernetListEntity = new List<NngEthernet>();
        public NngBattery NngBatteryEntity = new NngBattery();
        public NngRS232 RS232 { get; set; } = new NngRS232();
        public NngGPIBInfo NngGPIBEntity = new NngGPIBInfo();

        /// <summary>
        /// Private, so the static Entity at the end of the class is the instance the rest of the
        /// program reaches.
        /// </summary>
        private NngModelDefine()
        {
        }

        public bool IsIPC => NngSystemInfoEntity.IsIPC;

        public bool IsScreenLock
        {
            get => this.NngSystemInfoEntity.IsScreenLock;
            set => this.NngSystemInfoEntity.IsScreenLock = value;
        }

        public string Language
        {
            get => this.NngSystemInfoEntity.Language;
            set => this.NngSystemInfoEntity.Language = value;
        }

        public List<string> Languages => this.NngSystemInfoEntity.Languages;

        public event Action<bool> ScreenLockChange;

        public event Action<string, string> SystemLanguageChange;

        public event Action<string> ProductIdChange;

        public List<NngLiveData> LiveDataList { get; set; }

        public event Action<List<NngLiveData>> LiveDataReceived;

        /// <summary>
        /// Stores the list first, then signals, so the worker reads the new list; the worker thread
        /// is created only on the first call.
        /// </summary>
        public void UpdataLiveDataList(List<NngLiveData> nngLiveDatas)
        {
            LiveDataList = nngLiveDatas;
            if (_LiveDataThread == null)
            {
                _LiveDataThread = new Thread(() =>
                {
                    // The loop never exits; IsBackground keeps this thread from holding the
                    // process open at shutdown.
                    while (true)
                    {
                        _LiveDataAutoResetEvent.WaitOne();
                        if (LiveDataList != null)
                        {
                            try
                            {
                                // Subscriber exceptions are swallowed so one failing handler
                                // cannot end the loop and stop later deliveries.
                                LiveDataReceived?.Invoke(LiveDataList);
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                });
                _LiveDataThread.IsBackground = true;
                _LiveDataThread?.Start();
            }

            // If lists A and then B arrive before the worker wakes, it raises LiveDataReceived
            // once, with B.
            _LiveDataAutoResetEvent.Set();
        }

        public void UpdateSystemInfoHandle(NngPubSubCommMsg msg)
        {
            var info = msg.GetNngModel<NngSystemInfo>();
            NngSystemInfoEntity.TimeFormat = info.TimeFormat;
            NngSystemInfoEntity.DateFormat = info.DateFormat;
            NngSystemInfoEntity.DateTimeNowStr = info.DateTimeNowStr;
            NngSystemInfoEntity.DateSeparator = info.DateSeparator;
            NngSystemInfoEntity.IsIPC = info.IsIPC;
            NngSystemInfoEntity.TimeZoneId = info.TimeZoneId;
            NngSystemInfoEntity.DateTimeNow = info.DateTimeNow;
            NngSystemInfoEntity.Languages = info.Languages;
            // The old value is saved before it is overwritten so the event can pass both, as (old,
            // new).
            if (NngSystemInfoEntity.Language != info.Language)
            {
                var str = NngSystemInfoEntity.Language;
                NngSystemInfoEntity.Language = info.Language;
                SystemLanguageChange?.Invoke(str, info.Language);
            }

            // Like language and product ID, the event fires only on an actual change; the other
            // fields above are copied without notice.
            if (NngSystemInfoEntity.IsScreenLock != info.IsScreenLock)
            {
                NngSystemInfoEntity.IsScreenLock = info.IsScreenLock;
                ScreenLockChange?.Invoke(info.IsScreenLock);
            }

            if (NngSystemInfoEntity.ProductID != info.ProductID)
            {
                NngSystemInfoEntity.ProductID = info.ProductID;
                ProductIdChange?.Invoke(info.ProductID);
            }
        }

        public event Action PowerOn;
        public event Action PowerOff;

        public void UpdateNngDIO(NngPubSubCommMsg msg)
        {
            // Replaces the entity outright with no event, so code holding the previous NngDIO
            // object keeps stale values.
            NngDIOEntity = msg.GetNngModel<NngDIO>();
        }

        public void PowerOnHandle()
        {
            PowerOn?.Invoke();
        }

        public void PowerOffHandle()
        {
            PowerOff?.Invoke();
        }

        public void UpdateNngPower(NngPubSubCommMsg msg)
        {
            NngPowerEntity = msg.GetNngModel<NngPower>();
        }

        public event Action<NngWifi> OnWifiReceivedChange;

        public void OnWifiReceivedChangeHandle(NngWifi wifi)
        {
            OnWifiReceivedChange?.Invoke(wifi);
        }

        public event Action OnIPAddressChanged;

        public void OnIPAddressChangedHandle()
        {
            OnIPAddressChanged?.Invoke();
        }

        public event Action OnBatteryInfoUpdated;

        public event Action BatteryInstered;
        public event Action BatteryRemoved;

        public void OnBatteryInfoUpdatedHandle()
        {
            OnBatteryInfoUpdated?.Invoke();
        }

        /// <summary>
        /// Reads the current NngBatteryEntity, so its IsOnline must already hold the new status
        /// before this is called.
        /// </summary>
        public void BatteryOnlineStatusChangedHandle()
        {
            if (NngBatteryEntity.IsOnline)
            {
                BatteryInstered?.Invoke();
            }
            else
            {
                BatteryRemoved?.Invoke();
            }
        }

        public event Action<NngUsbStorageInserted> UsbStorageInserted;
        public event Action<NngUsbStorageDelete> UsbStorageRemoved;

        public void UsbStorageInsertedHandle(NngUsbStorageInserted usb)
        {
            UsbStorageInserted?.Invoke(usb);
        }

        public void UsbStorageRemovedHandle(NngUsbStorageDelete usb)
        {
            UsbStorageRemoved?.Invoke(usb);
        }

        public event Action<NngRS232> UpdateRS232Event;

        public void UpdateRS232(NngPubSubCommMsg msg)
        {
            try
            {
                var info = msg.GetNngModel<NngRS232>();
                // Only these five serial settings are compared; a message differing only in other
                // fields neither replaces RS232 nor raises the event.
                if (RS232.PortName != info.PortName || RS232.BaudRate != info.BaudRate ||
                    RS232.DataBits != info.DataBits ||
                    RS232.COMStopBits != info.COMStopBits || RS232.COMParity != info.COMParity)
                {
                    RS232 = info;
                    if (UpdateRS232Event != null)
                    {
                        UpdateRS232Event?.Invoke(RS232);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        public event Action<NngGPIBInfo> OnGPIBReceivedChange;

        public void OnGPIBReceivedChangeHandle(NngGPIBInfo GPIB)
        {
            OnGPIBReceivedChange?.Invoke(GPIB);
        }
        
        /// <summary>
        /// Initialized with the class, so every caller shares this one instance and the state it
        /// holds.
        /// </summary>
        public static NngModelDefine Entity = new NngModelDefine();
    }
}
