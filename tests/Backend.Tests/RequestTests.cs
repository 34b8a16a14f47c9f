/*
 * Drives the backend end to end through BackendHost: each test sends requests over the
 * request/reply socket, then checks the reply, the config read back through MfrConfigManager or
 * UserConfigManager, or what appears on a publisher topic. The config managers can be read
 * directly because the backend runs inside this test process on the same temporary config folder.
 * Several tests pin down coercions the backend applies, such as brightness raised to 10, a trimmed
 * protocol name and an unaccepted product ID kept as before. Tests that change state other tests
 * rely on (atmosphere, height correction, virtual channel) put it back in finally, since every
 * test shares the one backend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.NngComm.BusinessModel.ConfigBackup;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace Backend.Tests
{
    public class RequestTests
    {
        [Fact]
        public void ProductInfo_IsStoredAndReadBack()
        {
            // Fills every product field, with an ID the backend accepts; the two-type Request
            // overload deserializes the reply as NngReplyMsg.
            var set = BackendHost.Request<NngProductAbout, NngReplyMsg>(MethodName.SetProductInfo, new NngProductAbout
            {
                ProductSN = "SN-0042", ProductModel = "M1", ProductName = "Calibrator", ProductTag = "T", ProductFactory = "F",
                ProductID = "PPIb", ProductManufactureDate = new DateTime(2024, 5, 6),
            });
            // The reply's Msg is passed as the assertion message, so a refusal shows the backend's
            // own error text.
            Assert.True(set.IsOK, set.Msg);

            // The untyped overload is used here so that the echoed MethodNameStr can be checked as
            // well as the model.
            var reply = BackendHost.Request(MethodName.GetProductInfo, string.Empty);
            Assert.Equal(nameof(MethodName.GetProductInfo), reply.MethodNameStr);
            var info = reply.GetNngModel<NngProductAbout>();
            Assert.True(info.IsOK, info.Msg);
            Assert.Equal("SN-0042", info.ProductSN);
            Assert.Equal("PPIb", info.ProductID);
            // The manufacture date has to survive the round trip through the stored config
            // unchanged.
            Assert.Equal(new DateTime(2024, 5, 6), info.ProductManufactureDate);
        }

        [Fact]
        public void ProductInfo_KeepsIdOtherThanPPIaOrPPIb()
        {
            // Read straight from the manufacturer config before the request, so the test holds
            // whatever earlier tests stored.
            var before = MfrConfigManager.GetProductInfoConfig().ProductID;
            // An ID outside the accepted pair is still answered with IsOK, but it must not replace
            // the stored ID.
            var set = BackendHost.Request<NngProductAbout, NngReplyMsg>(MethodName.SetProductInfo, new NngProductAbout { ProductSN = "X", ProductID = "Other" });
            Assert.True(set.IsOK, set.Msg);
            Assert.Equal(before, MfrConfigManager.GetProductInfoConfig().ProductID);
        }

        [Fact]
        public void Brightness_IsPersistedAndClampedToTen()
        {
            // 5 is below the floor of 10, so the backend stores and reports 10 rather than
            // refusing the request.
            var set = BackendHost.Request<NngBright, NngBright>(MethodName.SetBright, new NngBright { BrightValue = 5 });
            Assert.True(set.IsOK, set.Msg);
            // Both the persisted personalization config and a fresh GetBright reply must show the
            // raised value.
            Assert.Equal(10, UserConfigManager.GetPersonalizationConfig().BrightValue);
            Assert.Equal(10, BackendHost.Request<string, NngBright>(MethodName.GetBright, string.Empty).BrightValue);
        }

        [Fact]
        public void Language_NotInListIsRefused()
        {
            // Sent as MessagePack rather than Json, so the second serialization path is covered as
            // well; a language missing from the list must be refused.
            var reply = BackendHost.Request<NngLanguage, NngReplyMsg>(MethodName.SetSystemLanguage, new NngLanguage { Language = "xx-XX" }, SerializeType.MessagePack);
            Assert.False(reply.IsOK);
        }

        [Fact]
        public void UnknownMethod_GetsErrorReply()
        {
            // No handler is registered for this method, so the dispatcher's error reply has to
            // name it in Msg.
            var reply = BackendHost.Request(MethodName.CalHighpoint, string.Empty).GetNngModel<NngReplyMsg>();
            Assert.False(reply.IsOK);
            Assert.Contains(nameof(MethodName.CalHighpoint), reply.Msg);
        }

        [Fact]
        public void RS232Settings_ArePublishedWithThePort()
        {
            // The stop bits and parity are sent as numbers; BaudRate is the value later used to
            // pick out the right published message.
            var set = BackendHost.Request<NngRS232, NngReplyMsg>(MethodName.SetRS232, new NngRS232 { BaudRate = 19200, DataBits = 7, COMStopBits = 2, COMParity = 1 });
            Assert.True(set.IsOK, set.Msg);
            // The Get reply shows the new baud rate at once, before anything is published.
            Assert.Equal(19200, BackendHost.Request<string, NngRS232>(MethodName.GetRS232, string.Empty).BaudRate);

            // Waits for a message with the new baud rate, skipping any published before the set;
            // PortName comes from ZALVOTRA_RS232_PORT, which BackendHost.Start sets.
            var published = BackendHost.WaitTopic<NngRS232>(ConfigDefine.SystemPubTcpURI, Topic.SystemRS232INfo, o => o.BaudRate == 19200);
            Assert.NotNull(published);
            Assert.Equal("/dev/ttyTEST0", published.PortName);
            Assert.Equal(2, published.COMStopBits);
        }

        [Fact]
        public void Protocol_OnlyEnabledInstructionSetIsSelectedAndPublishedWithItsAddress()
        {
            // A name that matches no known protocol is refused.
            var unknown = BackendHost.Request<NngProtocolInfo, NngReplyMsg>(MethodName.SetProtocol, new NngProtocolInfo { Name = "NoSuchProtocol" });
            Assert.False(unknown.IsOK);

            // The name is padded with spaces, yet the list entry found by the bare name becomes
            // selected, so the backend trims it before matching.
            var set = BackendHost.Request<NngProtocolInfo, NngReplyMsg>(MethodName.SetProtocol, new NngProtocolInfo { Name = " Paros 745 ", EnableSetting = true, Address = "07" });
            Assert.True(set.IsOK, set.Msg);
            Assert.True(BackendHost.Request<string, NngProtocolList>(MethodName.GetProtocolList, string.Empty).ProtocolList.Single(o => o.Name == "Paros 745").IsSelected);
            var published = BackendHost.WaitTopic<NngProtocolInfo>(ConfigDefine.SystemPubTcpURI, Topic.SystemProtocolINfo, o => o.Name == "Paros 745");
            Assert.NotNull(published);
            // The address given in the request travels with the published protocol info.
            Assert.Equal("07", published.Address);
            // The published info also carries the path of the DLL for the selected protocol.
            Assert.EndsWith("Paros745.dll", published.DllPath);
        }

        [Fact]
        public void AtmosphereSetting_ChosenEntryIsListedCheckedAndShown()
        {
            try
            {
                // A fixed atmosphere of 98.5 must leave exactly one entry checked in the list, and
                // it must be the Fixed one with that value.
                var set = BackendHost.Request<NngATMSetting, NngReplyMsg>(MethodName.SetATMSetting, new NngATMSetting { SettingType = NngATMSettingType.Fixed, FixedValue = 98.5 });
                Assert.True(set.IsOK, set.Msg);
                var list = BackendHost.Request<string, NngATMSettingList>(MethodName.GetATMSettingList, string.Empty).List;
                var chosen = list.Single(o => o.Checked);
                Assert.Equal(NngATMSettingType.Fixed, chosen.SettingType);
                Assert.Equal(98.5, chosen.FixedValue);
                // The advanced config shows the chosen value as text with its unit, here "98.5
                // KPa".
                Assert.Equal("98.5 KPa", BackendHost.Request<string, NngAdvancedConfig>(MethodName.GetAdvancedConfig, string.Empty).ATMConfig);

                // A listed entry sent back as it is (as the screen does) selects it.
                var standard = BackendHost.Request<NngATMSetting, NngReplyMsg>(MethodName.SetATMSetting, list.Single(o => o.SettingType == NngATMSettingType.Standard));
                Assert.True(standard.IsOK, standard.Msg);
                Assert.Equal(NngATMSettingType.Standard, BackendHost.Request<string, NngATMSettingList>(MethodName.GetATMSettingList, string.Empty).List.Single(o => o.Checked).SettingType);
            }
            finally
            {
                // Put back to Standard even when an assertion fails; the live-data tests count on
                // the 100 kPa standard atmosphere.
                BackendHost.Request<NngATMSetting, NngReplyMsg>(MethodName.SetATMSetting, new NngATMSetting { SettingType = NngATMSettingType.Standard });
            }
        }

        [Fact]
        public void CustomPressureUnits_SlotsAreUnitsFromTheStartAndAnEditTakesEffect()
        {
            // The five custom slots exist before any edit, and each one is already listed among
            // the pressure units as customized.
            var slots = BackendHost.Request<string, NngCustomPressureUnitList>(MethodName.GetCustomPressurUnitList, string.Empty).List;
            Assert.Equal(5, slots.Count);
            var units = BackendHost.Request<string, NngUnits>(MethodName.GetPUnits, string.Empty).Units;
            Assert.All(slots, slot => Assert.Contains(units, u => u.Id == slot.Id && u.IsCustomized));

            // Slot 0 is edited in place: psiA becomes a unit equal to psi, since Factor and
            // RefFactor are both 1.
            var unit = slots[0];
            unit.Name = "psiA";
            unit.RefId = Obdalio.Core.PressureUnit.psi.Id;
            unit.Factor = 1;
            unit.RefFactor = 1;
            var set = BackendHost.Request<NngCustomPressureUnit, NngReplyMsg>(MethodName.SetCustomPressurUnit, unit);
            Assert.True(set.IsOK, set.Msg);
            // The edited name shows at once in a fresh slot list.
            Assert.Equal("psiA", BackendHost.Request<string, NngCustomPressureUnitList>(MethodName.GetCustomPressurUnitList, string.Empty).List[0].Name);
            // Converts 2 psi into the edited slot; at a 1:1 ratio the result must be 2 psiA,
            // checked to 9 decimals.
            var converted = BackendHost.Request<NngPUnitConverter, NngPUnitConverter>(MethodName.PUnitsConverter, new NngPUnitConverter
            {
                RefUnit = new NngConvertPUnitInfo { UnitId = Obdalio.Core.PressureUnit.psi.Id, Coefficient = 2 },
                Units = new List<NngConvertPUnitInfo> { new NngConvertPUnitInfo { UnitId = unit.Id } },
            });
            Assert.True(converted.IsOK, converted.Msg);
            Assert.Equal("psiA", converted.Units[0].UnitName);
            Assert.Equal(2, converted.Units[0].Coefficient, 9);
        }

        [Fact]
        public void ConfigBackup_RestoreBringsBackSavedSettings()
        {
            // Volume 30 is stored and a user-role backup named "roundtrip" is taken; it is then
            // changed to 70, and restoring that backup must bring back 30.
            var volume = BackendHost.Request<NngVolume, NngVolume>(MethodName.SetVolume, new NngVolume { SetVolume = 30 });
            Assert.True(volume.IsOK, volume.Msg);
            var backup = BackendHost.Request<NngConfigBackup, NngConfigBackup>(MethodName.ConfigBackup, new NngConfigBackup { Name = "roundtrip", Role = PasswordRole.User });
            Assert.True(backup.IsOK, backup.Msg);

            BackendHost.Request<NngVolume, NngVolume>(MethodName.SetVolume, new NngVolume { SetVolume = 70 });
            Assert.Equal(70, UserConfigManager.GetPersonalizationConfig().VolumeValue);

            var restore = BackendHost.Request<NngConfigBackup, NngConfigBackup>(MethodName.ConfigRestore, new NngConfigBackup { Name = "roundtrip", Role = PasswordRole.User });
            Assert.True(restore.IsOK, restore.Msg);
            Assert.Equal(30, UserConfigManager.GetPersonalizationConfig().VolumeValue);
        }

        /// <summary>
        /// Sends a HeightCorrection-type module setting for one module, with only the
        /// height-correction parameters filled.
        /// </summary>
        private static NngModuleInfo SetHeightCorrection(string id, NngHeightCorrection heightCorrection)
        {
            return BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, new NngModuleInfo
            {
                Id = id, ModuleSettingType = NngModuleSettingType.HeightCorrection,
                Channel = new ModuleChannel { ModuleParameters = new NngModuleParameters { HeightCorrection = heightCorrection } },
            });
        }

        [Fact]
        public void HeightCorrection_TakesTheUIsCentimetresOrInches()
        {
            // As the UI's module setting sends it: a 100 cm water head (metric), then 50 cm given in in, lb/ft³, ft/s².
            string id = BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Count == 6 && o[0].IsOnline)[0].Id;
            try
            {
                // 1 m of water: 1000 kg/m³ × 9.80665 m/s² × 1 m = 9806.65 Pa, so the live value
                // should read −9.80665 kPa.
                Assert.True(SetHeightCorrection(id, new NngHeightCorrection { Enable = true, IsMetric = true, Height = 100, Density = 1000, Gravity = 9.80665 }).IsOK);
                // Waits for the published value to change, because live data reflects a new
                // setting only in a later message.
                Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => Math.Abs(o[0].HeightCorrectionValue.GetValueOrDefault() + 9.80665) < 0.001));
                // The same physics in imperial input: 50 cm as inches, density in lb/ft³, gravity
                // in ft/s², so the expected value is half the first, −4.903325 kPa.
                Assert.True(SetHeightCorrection(id, new NngHeightCorrection { Enable = true, IsMetric = false, Height = 50 / 2.54, Density = 1000 / 16.018463373960138, Gravity = 9.80665 / 0.3048 }).IsOK);
                Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => Math.Abs(o[0].HeightCorrectionValue.GetValueOrDefault() + 4.903325) < 0.001));
            }
            finally
            {
                // Turns the correction off again so that other live-data tests see raw values.
                SetHeightCorrection(id, new NngHeightCorrection { Enable = false });
            }
        }

        /// <summary>
        /// Gauge readings get the 100 kPa standard atmosphere added: for example, 150 kPa G becomes
        /// 250 kPa absolute, while absolute readings pass through unchanged.
        /// </summary>
        private static double Absolute_kPa(NngLiveData data) => data.Value + (data.PType == NngPressureType.G ? 100 : 0);

        /// <summary>
        /// Makes the virtual channel the average of the given channels, passing the same list as
        /// average and diff channels; with no arguments both lists are empty.
        /// </summary>
        private static NngModuleInfo SetVirtualAverage(params ChannelName[] channels)
        {
            return BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, new NngModuleInfo
            {
                Id = "PM@Virtual", ModuleSettingType = NngModuleSettingType.VirtualCHCalculate, CalculateType = VirtualCHCalculateType.Average,
                InvolvedAverageChannels = channels.ToList(), InvolvedDiffChannels = channels.ToList(),
                Channel = new ModuleChannel { FunctionalItems = { new ModuleFunctionalItem { Range = new NngModuleRange { URV = 100 } } } },
            });
        }

        [Fact]
        public void LiveData_CarriesEverySlot_AndTheVirtualChannelAveragesInAbsolutePressure()
        {
            // kPa throughout; the standard atmosphere (100 kPa) turns gauge into absolute.
            var data = BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Count == 6 && o[0].IsOnline && o[1].IsOnline && !double.IsNaN(o[5].Value));
            Assert.NotNull(data);
            Assert.Equal(new[] { "CH1", "CH2", "CH3", "CH4", "CH5", "Virtual" }, data.Select(o => o.Name));
            // CH1 is expected to read between 200 and 300.
            Assert.InRange(data[0].Value, 200, 300);
            // The virtual value must equal the mean of CH1 and CH2 in absolute kPa within 0.01;
            // for example, CH1 250 G (350 absolute) and CH2 150 absolute give 250.
            Assert.InRange(Absolute_kPa(data[5]), (Absolute_kPa(data[0]) + Absolute_kPa(data[1])) / 2 - 0.01, (Absolute_kPa(data[0]) + Absolute_kPa(data[1])) / 2 + 0.01);
        }

        [Fact]
        public void VirtualModuleSetting_ThatIsRefused_IsReportedAsFailed()
        {
            // ModuleSettingType None is refused for the virtual module with this exact message,
            // carried in the NngModuleInfo reply.
            var reply = BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, new NngModuleInfo { Id = "PM@Virtual", ModuleSettingType = NngModuleSettingType.None });
            Assert.False(reply.IsOK);
            Assert.Equal("Module Setting Type Error", reply.Msg);
        }

        [Fact]
        public void LiveData_KeepsComingWhenTheVirtualChannelListIsEmpty()
        {
            // First makes sure live data is flowing, so the later wait tests that it keeps flowing
            // after the change.
            Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Count == 6 && o[0].IsOnline));
            try
            {
                // With no channels to average, the virtual slot becomes NaN while the other slots
                // keep being published.
                Assert.True(SetVirtualAverage().IsOK);
                var data = BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Count == 6 && o[0].IsOnline && double.IsNaN(o[5].Value));
                Assert.NotNull(data);
            }
            finally
            {
                // Restores the CH1 and CH2 average that the averaging test expects.
                SetVirtualAverage(ChannelName.CH1, ChannelName.CH2);
            }
        }
    }
}
