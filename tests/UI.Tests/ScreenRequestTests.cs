/*
 * Checks, one theory case per row, that each request a screen sends is answered by a backend
 * handler under the same method name, and that the reply deserializes into the model that screen
 * reads. Requests builds the rows when test data is gathered. Before building the later rows it
 * reads the module id, pressure units, module info, language, time zone and Ethernet adapter from
 * the running backend, so those requests send real values back. The theory sends each row through
 * BackendHost.Request and deserializes the reply by reflection. For NngReplyMsg replies it rejects
 * the unknown-method text and, where the row demands it, requires IsOK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.BusinessModel.ConfigBackup;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace UI.Tests
{
    /// <summary>
    /// Each screen's request, named and built as ZALVOTRA.UI builds it, reaches a backend handler that
    /// answers with the model the screen reads.
    /// </summary>
    public class ScreenRequestTests
    {
        /// <summary>
        /// Asks the backend for its module list and returns the first module's Id, or an empty
        /// string when the list has no entries; many rows address that module.
        /// </summary>
        private static string FirstModuleId()
        {
            var infos = BackendHost.Request(MethodName.InitModules, new object()).GetNngModel<NngModuleInfos>();
            return infos.Infos.FirstOrDefault()?.Id ?? string.Empty;
        }

        /// <summary>
        /// As SelectExtendInfoViewModel.Save sends it: every name of each offered type, "True" or "False".
        /// </summary>
        private static NngSetUpParameters ExtendInfoChoice(string id)
        {
            // The first pair puts the module id under "Id", in the same bag that the choice flags
            // then fill.
            var para = Parameters("Id", id);
            // Only Max and Avg are marked as shown; the other three offered types are sent as
            // hidden.
            var shown = new[] { ExtendInfoType.Max, ExtendInfoType.Avg };
            foreach (var type in new[] { ExtendInfoType.Max, ExtendInfoType.Min, ExtendInfoType.Avg, ExtendInfoType.ChangeRate, ExtendInfoType.Tare })
            {
                // Every enum name whose value parses back to the current type gets its own entry,
                // so names sharing one value are all sent.
                foreach (var name in Enum.GetNames(typeof(ExtendInfoType)).Where(n => Enum.Parse(typeof(ExtendInfoType), n).Equals(type)))
                {
                    // bool.ToString yields "True" or "False": for example Max is written as "True"
                    // and Min as "False", and an assignment replaces any earlier value under that
                    // name.
                    para.Parameters[name] = shown.Contains(type).ToString();
                }
            }
            return para;
        }

        /// <summary>
        /// Builds a parameter bag from alternating name and value arguments, for example ("Id", id,
        /// "SelectIndex", "0") gives two entries.
        /// </summary>
        private static NngSetUpParameters Parameters(params string[] pairs)
        {
            var para = new NngSetUpParameters();
            // The loop steps by two; with an odd number of arguments, pairs[i + 1] runs past the
            // end of the array and throws.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                para.Parameters.Add(pairs[i], pairs[i + 1]);
            }
            return para;
        }

        /// <summary>
        /// screen, request name, model, serialize type, reply type the screen reads, whether it must succeed here.
        /// </summary>
        public static IEnumerable<object[]> Requests()
        {
            // Runs while the test data is gathered, so the backend must already answer here,
            // before any test case starts.
            string id = FirstModuleId();
            // The converter row takes units[0] as its reference unit at coefficient 1, so this
            // needs at least one pressure unit in the reply.
            var units = BackendHost.Request(MethodName.GetPUnits, new object()).GetNngModel<NngUnits>().Units;
            // Each tuple holds screen, method name, request model, serialize type, expected reply
            // type and must-succeed flag, in the order the theory's parameters take them.
            var rows = new List<(string, MethodName, object, SerializeType, Type, bool)>
            {
                ("Main", MethodName.GetSystemInitialization, new object(), SerializeType.Json, typeof(NngSystemInitialization), true),
                ("Main zero", MethodName.SetZeroByModuleId, Parameters("Id", id), SerializeType.Json, typeof(NngReplyMsg), true),
                ("Main unit", MethodName.GetModuleByModuleId, Parameters("Id", id), SerializeType.Json, typeof(NngModuleInfo), true),
                ("Main range", MethodName.SetFunctionItemIndex, Parameters("Id", id, "SelectIndex", "0"), SerializeType.Json, typeof(NngModuleInfo), true),
                ("LockScreen/ControlCenter", MethodName.SetScreenLock, new NngScreenLock { IsLocked = false }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("SelectUnit", MethodName.GetPUnitsByModuleId, Parameters("Id", id), SerializeType.Json, typeof(NngUnits), true),
                ("PressureUnitConvert", MethodName.GetPUnits, new object(), SerializeType.Json, typeof(NngUnits), true),
                ("PressureUnitConvert", MethodName.PUnitsConverter, new NngPUnitConverter { RefUnit = new NngConvertPUnitInfo { UnitId = units[0].Id, Coefficient = 1 }, Units = units.Select(u => new NngConvertPUnitInfo { UnitId = u.Id }).ToList() }, SerializeType.Json, typeof(NngPUnitConverter), true),
                ("Maintenance/FirmwareUpgrade", MethodName.GetProductInfo, new object(), SerializeType.Json, typeof(NngProductAbout), true),
                ("Maintenance/FirmwareUpgrade", MethodName.GetModuleVersions, new object(), SerializeType.Json, typeof(NngModuleVsersions), true),
                ("BatteryManagement", MethodName.GetLowPower, new object(), SerializeType.Json, typeof(NngLowPower), true),
                ("BatteryManagement", MethodName.SetLowPower, new NngLowPower { AutoBacklightOffTimeSeconds = 30, AutoSleepTimeoutSeconds = -1, AutoPowerOffSeconds = -1 }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("BatteryManagement", MethodName.GetBright, new object(), SerializeType.Json, typeof(NngBright), true),
                ("BatteryManagement", MethodName.SetBright, new NngBright { BrightValue = 50 }, SerializeType.Json, typeof(NngBright), true),
                ("SystemTime", MethodName.GetTimeZoneList, new object(), SerializeType.Json, typeof(NngTimeZoneList), true),
                ("SystemTime", MethodName.SetDateTimeFormat, new NngDateTimeFormat { DateSeparator = "/", DateFormat = "yyyy/MM/dd", TimeFormat = "HH:mm:ss" }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("SystemTime", MethodName.SetSystemDate, new NngSystemDate { Year = 2026, Month = 1, Day = 2 }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("SystemTime", MethodName.SetSystemTime, new NngSystemTime { Hour = 1, Minute = 2, Second = 3 }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("WifiList", MethodName.ScanWlanPoints, new object(), SerializeType.Json, typeof(NngReplyMsg), true),
                ("WifiList", MethodName.GetWlanPoints, new object(), SerializeType.Json, typeof(NngWlanPoints), true),
                ("RestoreFactorySetUp", MethodName.SystemReset, new NngSystemReset { Role = PasswordRole.User }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("SysCalibration", MethodName.InitModules, new object(), SerializeType.Json, typeof(NngModuleInfos), true),
                ("AltitudeDiffCorr", MethodName.GetHeightCorrectionValue, new NngHeightCorrection { Enable = true, IsMetric = true, Height = 100, Density = 1.293, Gravity = 9.8, Temperature = 20, PressureUnitID = 0 }, SerializeType.Json, typeof(NngStringModel), true),
            };
            // The module's current info is sent back unchanged apart from its setting type, so
            // SetModuleInfo writes values the backend already holds.
            var module = BackendHost.Request(MethodName.GetModuleByModuleId, Parameters("Id", id)).GetNngModel<NngModuleInfo>();
            module.ModuleSettingType = NngModuleSettingType.Unit;
            // Takes the first language the system reports; it throws if that list is empty.
            var language = BackendHost.Request(MethodName.GetSystemInitialization, new object()).GetNngModel<NngSystemInitialization>().SytemInfo.Languages.First();
            // The SetTimeZone row sends the code of the first entry in this list.
            var timeZone = BackendHost.Request(MethodName.GetTimeZoneList, new object()).GetNngModel<NngTimeZoneList>();
            // Uses the first reported Ethernet adapter, or an "eth0" adapter when none is
            // reported, so the row always has an adapter name.
            var ethernet = BackendHost.Request(MethodName.GetEthernets, new object()).GetNngModel<NngEthernets>().Enthernets.FirstOrDefault() ?? new NngEthernet { AdapterName = "eth0" };
            // This machine has no Wi-Fi adapter and its address is not changed (stand-ins): those
            // handlers answer with their own refusal.
            rows.AddRange(new[]
            {
                ("Main unit", MethodName.SetModuleInfo, (object)module, SerializeType.Json, typeof(NngModuleInfo), true),
                ("SysCalCommandList", MethodName.Restore, new NngModuleCalibration { Id = id, Role = NngCalibrationRole.User }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("Language", MethodName.SetSystemLanguage, new NngLanguage { Language = language }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("SystemTime", MethodName.SetTimeZone, new NngStringModel { StringValue = timeZone.TimeZoneList.First().Code }, SerializeType.Json, typeof(NngReplyMsg), true),
                ("WifiManager", MethodName.WlanTurnOnOrOff, new NngSetWlanTurnOn { Guid = Guid.Empty.ToString(), State = true }, SerializeType.Json, typeof(NngWifi), false),
                ("WifiConnecting", MethodName.ConnectPoint, Parameters("Name", "lab", "Password", "secret"), SerializeType.Json, typeof(NngReplyMsg), false),
                ("WifiList", MethodName.DisConnectPoint, Parameters("Name", "lab"), SerializeType.Json, typeof(NngReplyMsg), false),
                ("WifiList", MethodName.DeleteProfilePoint, Parameters("Name", "lab"), SerializeType.Json, typeof(NngReplyMsg), false),
                ("EthernetSettings", MethodName.SetEthernetAsync, new NngSetEthernet { AdapterName = ethernet.AdapterName, IsSelectedDHCP = true }, SerializeType.Json, typeof(NngEthernet), false),
                ("WifiAdvancedSetup", MethodName.SetWLANEthernet, new NngSetEthernet { AdapterName = "wlan0", IsSelectedDHCP = true }, SerializeType.Json, typeof(NngWifi), false),
                ("SelectExtendInfo", MethodName.SetExtendInfo, ExtendInfoChoice(id), SerializeType.Json, typeof(NngReplyMsg), true),
                ("OverpressureRecord", MethodName.GetOverPressureModuleList, new object(), SerializeType.Json, typeof(NngOverPressureModuleList), true),
                ("OverpressureRecord", MethodName.GetOverPressureRecords, Parameters("Id", id), SerializeType.Json, typeof(NngOverPressureRecordList), true),
                ("SysCalMultipointHistory", MethodName.ReadCalPointList, new NngModuleCalibration { Id = id, Role = NngCalibrationRole.User }, SerializeType.Json, typeof(NngCalPointList), true),
                ("BackupRestore", MethodName.ConfigBackup, new NngConfigBackup { Name = "ui-export", Role = PasswordRole.User }, SerializeType.Json, typeof(NngConfigBackup), true),
                ("BackupRestore", MethodName.ConfigRestore, new NngConfigBackup { Name = "ui-export", Role = PasswordRole.User }, SerializeType.Json, typeof(NngConfigBackup), true),
                ("BootEntryManager", MethodName.RestartZALVOTRA, new object(), SerializeType.Json, typeof(NngReplyMsg), false),
            });
            // MemberData needs each case as an object[]; the six tuple items keep the parameter
            // order of ScreenRequest_IsAnsweredByItsHandler.
            return rows.Select(r => new object[] { r.Item1, r.Item2, r.Item3, r.Item4, r.Item5, r.Item6 });
        }

        [Theory]
        [MemberData(nameof(Requests))]
        public void ScreenRequest_IsAnsweredByItsHandler(string screen, MethodName name, object model, SerializeType type, Type replyType, bool mustSucceed)
        {
            // Sends the row's model with the row's serialize type rather than the default used by
            // the helper calls above.
            var reply = BackendHost.Request(name, model, type);

            // The reply must carry back the same method name that was sent, which shows the
            // matching handler answered.
            Assert.Equal(name.ToString(), reply.MethodNameStr);
            // GetNngModel is generic, and the reply type is only known at run time, so it is
            // closed over replyType by reflection and invoked with no arguments.
            var body = typeof(NngCommMsg).GetMethod(nameof(NngCommMsg.GetNngModel)).MakeGenericMethod(replyType).Invoke(reply, null);
            // A null body means the reply could not be read as the type the screen expects.
            Assert.NotNull(body);
            // Replies of any other model type pass once they deserialize; only NngReplyMsg carries
            // a status and a message to check.
            if (body is NngReplyMsg replyMsg)
            {
                // A null Msg counts as empty, so a reply without a message passes this check.
                Assert.DoesNotContain("Unknown method", replyMsg.Msg ?? string.Empty);
                // Rows marked false may be refused by their handler; reaching a real handler is
                // all they must show.
                if (!mustSucceed) return;
                // The failure text names the screen, the method and the backend's message.
                Assert.True(replyMsg.IsOK, $"{screen}: {name} -> {replyMsg.Msg}");
            }
        }
    }
}
