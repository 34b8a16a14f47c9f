/*
 * Backs a settings window for the date, time, time zone and display formats of a device reached
 * through blocking Nng request and reply calls. A background thread reads the shared system-info
 * entity every second and turns its date-time string into the bound Time and Date texts, using the
 * formats the entity reports. Each command opens a dialog or takes a picked value, builds a
 * request model and sends it. The format and time setters change local state only after an OK
 * reply. Time sync checks the network, pings two public hosts, reads NTP servers from a JSON file,
 * queries them over UDP and sends the resulting local date and time to the device.
 */
using PrinoTo.Configuration;
using PrinoTo.Framework;
using PrinoTo.Utils;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using PrinoTo.MaterialDesignThemesBase;
using ZALVOTRA.Helper;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.Common;
using Nng;
using Microsoft.VisualBasic.Devices;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// The constructor reads SystemConfig and Entity.NngSystemInfoEntity directly, so both must be
    /// populated before this view model is created.
    /// </summary>
    [ExportViewModel("SystemTimeSettingViewModel")]
    public class SystemTimeSettingViewModel : WindowViewModelBase
    {

        public IDelegateCommand TimePickerCommand { get; private set; }
        public IDelegateCommand DatePickerCommand { get; private set; }
        public IDelegateCommand SelectItemCommand { get; private set; }
        public IDelegateCommand SeparatorCommand { get; private set; }
        public IDelegateCommand Change24Command { get; private set; }
        public IDelegateCommand SelectTimeZoneCommand { get; private set; }

        public IDelegateCommand SynchronizeTimeCommand { get; private set; }

        private string _dateFormat;

        /// <summary>
        /// TimeRefresh overwrites this from the entity every second, so a local assignment lasts
        /// only until the next tick unless the entity reports the same value.
        /// </summary>
        public string DateFormat
        {
            get { return _dateFormat; }
            set { SetPropertyValue(ref _dateFormat, value); }
        }


        private string _time;

        public string Time
        {
            get { return _time; }
            set { SetPropertyValue(ref _time, value); }
        }


        private bool _Is24;
        /// <summary>
        /// True only when TimeFormat equals the 24-hour pattern with seconds. Any other format,
        /// including the minute-only 24-hour one, reads as 12-hour. Change24 flips it after a
        /// successful format change.
        /// </summary>
        public bool Is24
        {
            get { return _Is24; }
            set { SetPropertyValue(ref _Is24, value); }
        }

        private string _date;

        public string Date
        {
            get { return _date; }
            set { SetPropertyValue(ref _date, value); }
        }




        /// <summary>
        /// Holds a display key of TimeZoneDic, not the device's zone code. It is null when no key
        /// maps to the device's selected code.
        /// </summary>
        private string _CurrentTimeZone;

        public string CurrentTimeZone
        {
            get { return _CurrentTimeZone; }
            set { SetPropertyValue(ref _CurrentTimeZone, value); }
        }

        /// <summary>
        /// Guards SynchronizeTime against re-entry. It is true while pinging and querying servers,
        /// and every path that sets it also resets it.
        /// </summary>
        private bool _NTPServerIsConnecting;

        public bool NTPServerIsConnecting
        {
            get { return _NTPServerIsConnecting; }
            set { SetPropertyValue(ref _NTPServerIsConnecting, value); }
        }
        private Dictionary<string, string> _TimeZoneDic;

        /// <summary>
        /// Maps display text, made of the UTC offset and the localized name, to the zone code the
        /// device uses. ListTimeZone rebuilds it on each call.
        /// </summary>
        public Dictionary<string, string> TimeZoneDic
        {
            get { return _TimeZoneDic; }
            set { SetPropertyValue(ref _TimeZoneDic, value, () => TimeZoneDic); }
        }


        private List<ExSeparatorInfo> _separators;

        public List<ExSeparatorInfo> Separators
        {
            get { return _separators; }
            set { SetPropertyValue(ref _separators, value); }
        }

        public string TimeFormat { get; set; }
        public string DateSeparator { get; set; }

        /// <summary>
        /// Holds the same display keys as TimeZoneDic, kept in the order the device listed them,
        /// which a Dictionary does not promise.
        /// </summary>
        public List<string> TimeZoneKeyList { get; set; }


        /// <summary>
        /// Filled from NTPServerList.json on each sync. It keeps its previous contents when the
        /// file is empty.
        /// </summary>
        [DataMember]
        public string[] NTPServerList;
        /// <summary>
        /// The loop in TimeRefresh runs while this field is non-null, so nulling it is the stop
        /// signal.
        /// </summary>
        private Thread _timeRefreshThread;
        /// <summary>
        /// Poll interval in milliseconds. It is also the longest delay before the loop notices that
        /// the window has closed.
        /// </summary>
        private int _timeRefreshSpan = 1000;
        private const string _24HourSFormat = "HH:mm:ss";
        private const string _24HourFormat = "HH:mm";
        private const string _12HourSFormat = "hh:mm:ss tt";
        private const string _12HourFormat = "hh:mm tt";
        private const string _domesticUrl = "www.baidu.com";
        private const string _abroadUrl = "www.google.com";

        public SystemTimeSettingViewModel()
        {
            TimePickerCommand = new DelegateCommand(ModifyTime);
            DatePickerCommand = new DelegateCommand(ModifyDate);
            SelectItemCommand = new DelegateCommand(SelectItem);
            Change24Command = new DelegateCommand<string>(Change24);
            SeparatorCommand = new DelegateCommand<ExSeparatorInfo>(ExecuteSeparatorCommand);
            SelectTimeZoneCommand = new DelegateCommand(SelectTimeZone);
            SynchronizeTimeCommand = new DelegateCommand(SynchronizeTime);

            // Separators must be assigned before MarkCurrentDateSeparator runs, since that method
            // walks this list.
            Separators = SystemConfig.Instance.DateSeparators;

            DateSeparator = Entity.NngSystemInfoEntity.DateSeparator;
            TimeFormat = Entity.NngSystemInfoEntity.TimeFormat;
            // Example: an entity format of "HH:mm:ss" gives true, while "hh:mm:ss tt" or "HH:mm"
            // gives false.
            Is24 = TimeFormat == _24HourSFormat;
            // IsBackground keeps this loop from holding the process open. OnClosed ends it.
            _timeRefreshThread = new Thread(TimeRefresh);
            _timeRefreshThread.IsBackground = true;
            _timeRefreshThread.Start();

            MarkCurrentDateSeparator();
            LoadCurrentTimeZone();

        }

        public override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Nulling the field makes TimeRefresh leave its while loop after its current sleep.
            // The thread is not joined.
            if (!object.Equals(_timeRefreshThread, null))
            {
                _timeRefreshThread = null;
            }
        }

        #region private method
        /// <summary>
        /// Brings the IsCurrent flags on the shared separator list in line with DateSeparator:
        /// entries that match it are set, and other flagged entries are cleared. If two entries
        /// share the same separator text, both end up flagged.
        /// </summary>
        private void MarkCurrentDateSeparator()
        {
            string dateSeparator = DateSeparator;
            for (int i = 0; i < Separators.Count; i++)
            {
                if (Separators[i].IsCurrent && Separators[i].Separator != dateSeparator)
                {
                    Separators[i].IsCurrent = false;
                }
                else if (Separators[i].Separator == dateSeparator)
                {
                    Separators[i].IsCurrent = true;
                }
            }
        }

        private void LoadCurrentTimeZone()
        {
            NTPServerIsConnecting = false;
            ListTimeZone();
            string currentValue = null;
            // The loop does not break, so if several display keys map to the device's code, the
            // last one in list order wins.
            foreach (var key in TimeZoneKeyList)
            {
                if (TimeZoneDic[key] == TimeZoneSelectKey)
                {
                    currentValue = key;
                }
            }
            CurrentTimeZone = currentValue;
        }

        private void ListTimeZone()
        {
            // A blocking request whose reply carries the zone list and the device's selected code.
            var z = NngClient.Entity.ReqSendAndyRecv(MethodName.GetTimeZoneList, SerializeType.Json).GetNngModel<NngTimeZoneList>();
            var res = LanguageHelper.LanguageResource;

            TimeZoneDic = new Dictionary<string, string>();
            TimeZoneKeyList = new List<string>();
            // This is the device's selected zone code. LoadCurrentTimeZone maps it back to a
            // display key.
            TimeZoneSelectKey = z.SelectCode;

            foreach (var item in z.TimeZoneList)
            {
                // If two zones produce the same UTC text and localized name, Dictionary.Add throws
                // ArgumentException.
                TimeZoneDic.Add(item.UTC + " " + res[item.Key], item.Code);
                TimeZoneKeyList.Add(item.UTC + " " + res[item.Key]);
            }
        }

        private string TimeZoneSelectKey;

        /// <summary>
        /// Reverses the byte order of the low 32 bits and drops the rest; for example, 0x11223344
        /// becomes 0x44332211. BitConverter reads in host order, so this turns a big-endian wire
        /// value into its numeric value on a little-endian host.
        /// </summary>
        private uint SwapEndian(ulong x)
        {
            return (uint)(((x & 0x000000ff) << 24) +
                         ((x & 0x0000ff00) << 8) +
                         ((x & 0x00ff0000) >> 8) +
                         ((x & 0xff000000) >> 24));
        }

        private void TimeRefresh()
        {
            while (_timeRefreshThread != null)
            {
                // Formats are re-read from the entity on every tick, so changes applied elsewhere
                // appear within a second.
                DateFormat = Entity.NngSystemInfoEntity.DateFormat;
                TimeFormat = Entity.NngSystemInfoEntity.TimeFormat;
                DateTime a;
                // When the entity string fails to parse, Time and Date keep their last values.
                if (DateTime.TryParse(Entity.NngSystemInfoEntity.DateTimeNowStr, out a))
                {
                    Time = a.ToString(TimeFormat);
                    Date = a.ToString(DateFormat);
                }

                System.Threading.Thread.Sleep(_timeRefreshSpan);
            }
        }

        /// <summary>
        /// Rewrites DateFormat by swapping the currently flagged separator for the new one. For
        /// example, "yyyy/MM/dd" with "/" flagged and "-" chosen becomes "yyyy-MM-dd". Choosing the
        /// flagged separator again sends the format unchanged.
        /// </summary>
        private void ExecuteSeparatorCommand(ExSeparatorInfo newSeparator)
        {
            string dateFormat = DateFormat;
            foreach (var item in Separators)
            {
                if (item.Separator != newSeparator.Separator && item.IsCurrent)
                {
                    // Each match starts again from DateFormat, so if more than one other entry
                    // were flagged, only the last replacement would survive.
                    dateFormat = DateFormat.Replace(item.Separator, newSeparator.Separator);
                }
            }

            NngDateTimeFormat format = new NngDateTimeFormat();
            format.DateSeparator = newSeparator.Separator;
            format.DateFormat = dateFormat;
            format.TimeFormat = TimeFormat;
            NngReplyMsg model = NngClient.Entity.ReqSendAndyRecv(MethodName.SetDateTimeFormat, format).GetNngModel<NngReplyMsg>();
            if (model.IsOK)
            {
                // All keeps calling the lambda while it returns true, so this clears every flag
                // before the chosen one is set.
                Separators.All(p => { p.IsCurrent = false; return true; });
                newSeparator.IsCurrent = true;
                DateSeparator = newSeparator.Separator;
            }
        }

        /// <summary>
        /// Offers the configured date orders joined with the current separator. The chosen string
        /// is sent as the new DateFormat, together with the unchanged separator and time format.
        /// </summary>
        private async void SelectItem()
        {
            List<string> items;
            string currentItem;
            GetItemsAndSelect(out items, out currentItem);
            var res = LanguageHelper.LanguageResource;
            var selectTitle = CombineMultiLanguage(new List<string>() { res["Time"].ToString(), res["Format"].ToString() });
            SelectItemDialogViewModel<string> selectVM = new SelectItemDialogViewModel<string>(items, currentItem, selectTitle);
            var data = await ShowMaterialDialog(selectVM);
            if (data is bool is_valid && is_valid)
            {
                NngDateTimeFormat format = new NngDateTimeFormat();
                format.DateSeparator = DateSeparator;
                format.DateFormat = selectVM.Result;
                format.TimeFormat = TimeFormat;
                NngReplyMsg model = NngClient.Entity.ReqSendAndyRecv(MethodName.SetDateTimeFormat, format).GetNngModel<NngReplyMsg>();
                if (model.IsOK)
                {
                    DateFormat = selectVM.Result;
                    DateTime a;
                    if (DateTime.TryParse(Entity.NngSystemInfoEntity.DateTimeNowStr, out a))
                    {
                        // Redraws Date at once instead of waiting up to a second for TimeRefresh.
                        Date = a.ToString(DateFormat);
                    }
                }
            }

        }

        private async void ModifyDate()
        {

            DatePickerDialogViewModel datePickerViewModel = new DatePickerDialogViewModel();

            var data = await ShowMaterialDialog(datePickerViewModel);
            // Requires the dialog to return true and a date to have been picked. Cancelling leaves
            // everything unchanged.
            if (data is bool is_valid && is_valid && datePickerViewModel.SelectDate.HasValue)
            {
                NngSystemDate model = new NngSystemDate();
                model.Year = datePickerViewModel.SelectDate.Value.Year;
                model.Month = datePickerViewModel.SelectDate.Value.Month;
                model.Day = datePickerViewModel.SelectDate.Value.Day;
                NngReplyMsg NngMsg = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemDate, model).GetNngModel<NngReplyMsg>();
                DateTime a;
                if (DateTime.TryParse(Entity.NngSystemInfoEntity.DateTimeNowStr, out a))
                {
                    // The shown date comes from the entity's string, not from the picked value.
                    Date = a.ToString(DateFormat);
                }
                SoundHelper.ResetLastClickTime();
            }
        }

        /// <summary>
        /// Sends the hour, minute and second from the picker. On an OK reply it shows the picked
        /// time on the entity's current date, so Time changes before the next poll.
        /// </summary>
        private async void ModifyTime()
        {
            TimePickerDialogViewModel timePickerViewModel = new TimePickerDialogViewModel();
            var data = await ShowMaterialDialog(timePickerViewModel);
            if (data is bool is_valid && is_valid)
            {
                NngSystemTime model = new NngSystemTime();
                model.Hour = timePickerViewModel.SelectTime.Hour;
                model.Minute = timePickerViewModel.SelectTime.Minute;
                model.Second = timePickerViewModel.SelectTime.Second;
                NngReplyMsg msg = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemTime, model).GetNngModel<NngReplyMsg>();
                if (msg.IsOK)
                {
                    if (DateTime.TryParse(Entity.NngSystemInfoEntity.DateTimeNowStr, out DateTime t))
                    {
                        Time = new DateTime(t.Year, t.Month, t.Day, model.Hour, model.Minute, model.Second).ToString(TimeFormat);
                    }
                }
                SoundHelper.ResetLastClickTime();
            }
        }

        private void Change24(string obj)
        {
            // Toggles between the two patterns that include seconds: from 24-hour it goes to
            // "hh:mm:ss tt", and from anything else it goes to "HH:mm:ss".
            var newTimeFormat = Is24 ? _12HourSFormat : _24HourSFormat;
            NngDateTimeFormat format = new NngDateTimeFormat();
            format.DateSeparator = DateSeparator;
            format.DateFormat = DateFormat;
            format.TimeFormat = newTimeFormat;
            var model = NngClient.Entity.ReqSendAndyRecv(MethodName.SetDateTimeFormat, format).GetNngModel<NngReplyMsg>();
            // Local TimeFormat and Is24 flip only on an OK reply, so a rejected request leaves the
            // toggle as it was.
            if (model.IsOK)
            {
                TimeFormat = newTimeFormat;
                Is24 = !Is24;

            }

        }

        private async void SelectTimeZone(object obj)
        {
            // Reloads the list so the dialog shows the zones and names the device reports now.
            ListTimeZone();
            var res = LanguageHelper.LanguageResource;
            SelectItemDialogViewModel<string> timeZoneVM = new SelectItemDialogViewModel<string>(TimeZoneKeyList, CurrentTimeZone, res["TimeZone"].ToString());
            var data = await ShowMaterialDialog(timeZoneVM);
            if (data is bool is_valid && is_valid)
            {
                // The display key is stored before the request is sent. The value sent is the zone
                // code that key maps to.
                CurrentTimeZone = timeZoneVM.Result;
                NngStringModel model = new NngStringModel();
                model.StringValue = TimeZoneDic[CurrentTimeZone];
                NngReplyMsg msg = NngClient.Entity.ReqSendAndyRecv(MethodName.SetTimeZone, model).GetNngModel<NngReplyMsg>();
            }
        }

        /// <summary>
        /// Runs in stages: a network check, a reachability ping, a read of the server file, and
        /// then a per-server NTP query on a pool thread that stops at the first server that
        /// completes the exchange.
        /// </summary>
        private async void SynchronizeTime(object obj)
        {
            if(NTPServerIsConnecting) return;
            Network network = new Network();
            var rd = LanguageHelper.LanguageResource;
            //网络是否通畅
            if (network.IsAvailable)
            {
                NTPServerIsConnecting = true;
                //是否连接公网     
                bool isPingSuccess = await Task.Run<bool>(() =>
                {
                    // Runs off the UI thread, and the || operator stops after the first host that
                    // answers.
                    return PingHelper.PingDevice(_domesticUrl) || PingHelper.PingDevice(_abroadUrl);
                });

                if (isPingSuccess)
                {
                    using (FileStream file = new FileStream(Path.Combine(GetNTPServerPath(), "NTPServerList.json"), FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(string[]));
                        // An empty file leaves NTPServerList as it was, which is null on the first
                        // sync.
                        if (file.Length > 0)
                        {
                            this.NTPServerList = (string[])Serializer.ReadObject(file);
                        }
                    }

                    await Task.Run(() =>
                    {
                        string effectServerName = null;
                        // Servers are tried in file order. A server that fails the ping is skipped
                        // without any UDP attempt.
                        foreach (var currntServerName in NTPServerList)
                        {
                            bool pingRet = PingHelper.PingDevice(currntServerName);
                            if (pingRet)
                            {
                                effectServerName = currntServerName;
                                byte[] data = new byte[48];
                                data[0] = 0x1B; //设置请求包第一个字节

                                IPAddress[] addList = Dns.GetHostEntry(effectServerName).AddressList;
                                // Only the first resolved address is used.
                                IPEndPoint remote_point = new IPEndPoint(addList[0], 123);    //NTP服务使用123号端口;

                                Socket udp_client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                try
                                {
                                    udp_client.Connect(remote_point); //Connect方法表示设置Udp默认发送接收的目标地址	
                                    // Receive throws a SocketException after one second without a
                                    // reply, which sends control to the catch block and on to the
                                    // next server.
                                    udp_client.ReceiveTimeout = 1000; //接收超时时间
                                    udp_client.Send(data);
                                    udp_client.Receive(data);

                                    ulong lNTPSeconds = BitConverter.ToUInt32(data, 40);    //第40、41、42、43是秒数，后调用机器自带的Endian整形转换函数将网络序转换为主机序
                                    ulong lNTPPart = BitConverter.ToUInt32(data, 44);     //最后4个字节是秒的小数部分

                                    lNTPSeconds = (ulong)SwapEndian(lNTPSeconds);
                                    lNTPPart = (ulong)SwapEndian(lNTPPart);

                                    // Seconds are scaled to milliseconds, and the fraction,
                                    // counted in units of 1/2^32 s, is scaled the same way. For
                                    // example, a fraction of 0x80000000 adds 500 ms.
                                    ulong dwMS = (lNTPSeconds * 1000) + (lNTPPart * 1000) / (0x100000000);  //转换公式可参照NTP（RFC1305）文档
                                    TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                                    // NTP counts from 1900-01-01 UTC. The result is converted to
                                    // the time zone of the machine running this code, not to the
                                    // device's selected zone.
                                    DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(dwMS), tzi);

                                    // The date is sent before the time, and the success message
                                    // follows both requests.
                                    var model = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemDate, new NngSystemDate() { Year = localTime.Year, Month = localTime.Month, Day = localTime.Day }).GetNngModel<NngReplyMsg>();
                                    model = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemTime, new NngSystemTime() { Hour = localTime.Hour, Minute = localTime.Minute, Second = localTime.Second }).GetNngModel<NngReplyMsg>();
                                    DateTime a;
                                    if (DateTime.TryParse(Entity.NngSystemInfoEntity.DateTimeNowStr, out a))
                                    {
                                        Date = a.ToString(DateFormat);
                                    }

                                    // Dialogs are shown through the dispatcher because this code
                                    // runs on a pool thread.
                                    DispatcherInvoke(() =>
                                    {
                                        SoundHelper.ResetLastClickTime();
                                        InformationDialog informationDialog = new InformationDialog(rd["Tip"].ToString(), CombineMultiLanguage(new List<string>() { rd["Synchronization"].ToString(), rd["Successful"].ToString() }), true);
                                        informationDialog.ShowDialog();
                                    });

                                    break;

                                }
                                catch (Exception)
                                {
                                    // Clearing the name keeps the final check from reporting
                                    // success when the last server tried throws.
                                    effectServerName = null;
                                    continue;
                                }
                                finally
                                {
                                    udp_client.Close();
                                }

                            }
                        }

                        // Null here means no server both answered a ping and completed the
                        // exchange.
                        if (effectServerName == null)
                        {
                            string warnInfo = CombineMultiLanguage(new List<string>() { rd["Synchronization"].ToString(), rd["Failed"].ToString() });
                            DispatcherInvoke(async () =>
                            {
                                await PrinoToMessageDialog.ShowDialogWarning(this, warnInfo);
                            });
                        }

                        // The flag is reset inside the task, so the guard stays on until every
                        // server attempt has ended.
                        NTPServerIsConnecting = false;
                    });
                }
                else
                {
                    NTPServerIsConnecting = false;
                    string warnInfo = CombineMultiLanguage(new List<string>() { rd["Synchronization"].ToString(), rd["Time"].ToString(), rd["Failed"].ToString() });
                    await PrinoToMessageDialog.ShowDialogWarning(this, warnInfo);
                }
            }
            else
            {
                string warnInfo = CombineMultiLanguage(new List<string>() { rd["Synchronization"].ToString(), rd["Time"].ToString(), rd["Failed"].ToString() });
                await PrinoToMessageDialog.ShowDialogWarning(this, warnInfo);
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Returns the resources/ui directory three levels above the base directory when the file
        /// exists there, and otherwise the one a single level up. The second path is not checked,
        /// and the caller appends the file name.
        /// </summary>
        private string GetNTPServerPath()
        {
            string dir = string.Empty;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\..\\..\\resources/ui", "NTPServerList.json");
            if (File.Exists(path))
            {
                dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\..\\..\\resources/ui");
            }
            else
            {
                dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\resources/ui");

            }
            return dir;
        }

        /// <summary>
        /// Expects one separator to be flagged current, which MarkCurrentDateSeparator and
        /// ExecuteSeparatorCommand maintain.
        /// </summary>
        private void GetItemsAndSelect(out List<string> items, out string currentItem)
        {
            var configItems = SystemConfig.Instance.DateFormats;
            string dateSeparator = Separators.FirstOrDefault(p => p.IsCurrent).Separator;
            // Example: DateFormat "yyyy-MM-dd" with separator "-" gives "yyyyMMdd", which is
            // compared with each configured Code.
            var currentDate = DateFormat.Replace(dateSeparator, string.Empty);
            // Flags on the shared SystemConfig list are changed in place, so other readers of that
            // list see the new current entry.
            for (int i = 0; i < configItems.Count; i++)
            {
                if (configItems[i].IsCurrent && configItems[i].Code != currentDate)
                {
                    configItems[i].IsCurrent = false;
                }
                else if (configItems[i].Code == currentDate)
                {
                    configItems[i].IsCurrent = true;
                }
            }

            string current = string.Empty;
            items = configItems.Select(p =>
            {
                // Example: parts "dd", "MM" and "yyyy" with "." give "dd.MM.yyyy". currentItem
                // stays empty if no entry is flagged.
                string data = p.First + dateSeparator + p.Second + dateSeparator + p.Third;
                if (p.IsCurrent)
                {
                    current = data;
                }
                return data;
            }).ToList<string>();

            currentItem = current;
        }
        #endregion


    }
}
