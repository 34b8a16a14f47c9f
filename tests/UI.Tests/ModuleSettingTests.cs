using System.Collections.Generic;
using Backend.Tests;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.ViewModels;

namespace UI.Tests
{
    /// <summary>
    /// The card's settings dialog (ZALVOTRA.UI ModuleSettingViewModel and the screens it opens) as it reads
    /// a module with GetModuleByModuleId and sends it back with SetModuleInfo.
    /// </summary>
    public class ModuleSettingTests
    {
        /// <summary>
        /// Reads one module by its Id, passed as the "Id" parameter.
        /// </summary>
        private static NngModuleInfo GetModule(string id)
        {
            var para = new NngSetUpParameters();
            para.Parameters.Add("Id", id);
            return BackendHost.Request<NngSetUpParameters, NngModuleInfo>(MethodName.GetModuleByModuleId, para);
        }

        /// <summary>
        /// The virtual card's range, as its range screen sends it.
        /// </summary>
        internal static bool SetVirtualRange(double lrv, double urv)
        {
            // Only the range is filled in. The setting type tells the backend that only the range
            // is being set.
            var range = new NngModuleInfo { Id = "PM@Virtual", ModuleSettingType = NngModuleSettingType.VirtualChannelRange, Channel = new ModuleChannel { FunctionalItems = { new ModuleFunctionalItem { Range = new NngModuleRange { LRV = lrv, URV = urv } } } } };
            return BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, range).IsOK;
        }

        [Fact]
        public void Calculation_OfTheVirtualCard_ChangesOnlyTheCalculation()
        {
            // As CalculateTypeViewModel sends the virtual card's module back with the method chosen,
            // after a range was set.
            BackendHost.Start();
            // Sets a known range first, so the check below can expect −100 and 200 kPa.
            Assert.True(SetVirtualRange(-100, 200));
            var before = UserConfigManager.GetVirtualModuleConfig();
            var module = GetModule("PM@Virtual");
            module.ModuleSettingType = NngModuleSettingType.VirtualCHCalculate;
            // Picks the method other than the one stored, so the change can be seen whichever was
            // stored.
            module.CalculateType = before.CalculateType == VirtualCHCalculateType.Average ? VirtualCHCalculateType.Difference : VirtualCHCalculateType.Average;

            Assert.True(BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, module).IsOK);

            var after = UserConfigManager.GetVirtualModuleConfig();
            Assert.Equal(module.CalculateType, after.CalculateType);
            // The enabled flag and the range in kPa must come through the change untouched.
            Assert.Equal((before.Enabled, 200.0, -100.0), (after.Enabled, after.VirtualUrv_kPa, after.VirtualLrv_kPa));
            Assert.Equal(before.InvolvedAverageChannels, after.InvolvedAverageChannels);
            Assert.Equal(before.InvolvedDiffChannels, after.InvolvedDiffChannels);
        }

        [Fact]
        public void HeadHeightCorrection_OpensWithTheStoredOne_InTheTextsSaveParses()
        {
            BackendHost.Start();
            // Waits for live data listing six modules with the first one online, and takes that
            // first module's Id.
            string id = BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Count == 6 && o[0].IsOnline)[0].Id;
            // Imperial values, read back below as inches, lb/ft³ and ft/s².
            var stored = new NngHeightCorrection { Enable = true, IsMetric = false, Height = 20, Density = 0.081, Gravity = 32.174, Temperature = 25 };
            var set = new NngModuleInfo { Id = id, ModuleSettingType = NngModuleSettingType.HeightCorrection, Channel = new ModuleChannel { ModuleParameters = new NngModuleParameters { HeightCorrection = stored } } };
            try
            {
                Assert.True(BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, set).IsOK);

                var card = new HeadHeightCorrection();
                card.Fill(GetModule(id).Channel.ModuleParameters.HeightCorrection);

                Assert.Equal((true, SystemOfUnit.ImperialSystem), (card.IsEnable, card.CurrentSystemOfUnit));
                // The temperature text uses the card's own TemperatureUnit, so its unit is not
                // fixed here.
                Assert.Equal(new[] { "20 in", "0.081 lb/ft³", "32.174 ft/s²", "25 " + card.TemperatureUnit }, new[] { card.AltitudeDiff, card.MediumDensityNum, card.GravitationalAcceleration, card.Temperature });
            }
            finally
            {
                // Sends the same setting again with the correction switched off, so later tests do
                // not see it.
                stored.Enable = false;
                BackendHost.Request<NngModuleInfo, NngModuleInfo>(MethodName.SetModuleInfo, set);
            }
        }
    }
}
