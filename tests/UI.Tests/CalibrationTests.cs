/*
 * Tests that run the UI's two calibration modules against the backend that BackendHost starts.
 * Module starts the backend, initializes the UI's NNG client once, and polls InitModules until the
 * wanted module is listed. The pressure test zeroes CH1 and undoes it, then writes, confirms,
 * reads back and aborts a two-point calibration, restoring the module in finally. The humidity
 * test brings the probe up on the UI's port, waits for CH3 to be online, and writes three points,
 * one of them twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests;
using Modules.Tests;
using Nng;
using Xunit;
using ZALVOTRA.Common;
using ZALVOTRA.ModuleCalibration;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.CommMsg;

namespace UI.Tests
{
    /// <summary>
    /// The UI's two calibrations (ZALVOTRA.UI ModuleCalibration) through its own NNG client against the running
    /// backend: a simulated pressure module (CH1) and the humidity/temperature probe stand-in on CH3.
    /// </summary>
    public class CalibrationTests
    {
        /// <summary>
        /// The date text that a confirmed calibration is expected to read back, formatted
        /// yyyy-MM-dd.
        /// </summary>
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        private static NngModuleInfo Module(Func<NngModuleInfo, bool> match)
        {
            BackendHost.Start();
            // The client is initialized only if it is not already, since every test in the run
            // shares it.
            if (!NngClient.Entity.IsInitialize)
                Assert.True(NngClient.Entity.InitNng());
            var end = DateTime.Now.AddSeconds(15);
            NngModuleInfo info;
            // Asks again every 200 ms for up to 15 s, until a module matches. The loop stops with
            // null on timeout, and the assert below reports that.
            while ((info = BackendHost.Request(MethodName.InitModules, new object()).GetNngModel<NngModuleInfos>().Infos.FirstOrDefault(match)) == null && DateTime.Now < end)
                Thread.Sleep(200);
            Assert.NotNull(info);
            return info;
        }

        [Fact]
        public void CancelZero_UndoesTheZeroOfTheModule()
        {
            var id = Module(o => o.Name == "CH1").Id;
            var zero = new NngSetUpParameters();
            zero.Parameters.Add("Id", id);
            // After zeroing, the test waits for live data in which this module reads under 50 in
            // magnitude.
            Assert.True(BackendHost.Request(MethodName.SetZeroByModuleId, zero).GetNngModel<NngReplyMsg>().IsOK);
            Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Any(d => d.Id == id && Math.Abs(d.Value) < 50)));

            // As SysCalCommandListViewModel.CancelZero sends it.
            var reply = BackendHost.Request(MethodName.ResetZero, new NngModuleCalibration { Id = id, Role = NngCalibrationRole.User }).GetNngModel<NngReplyMsg>();

            Assert.True(reply.IsOK, reply.Msg);
            Assert.NotNull(BackendHost.WaitTopic<List<NngLiveData>>(ConfigDefine.ModulePubTcpURI, Topic.LiveData, o => o.Any(d => d.Id == id && d.Value > 200)));
        }

        [Fact]
        public void Pressure_PointsWrittenAndConfirmedAreReadBackWithTheirDate()
        {
            var id = Module(o => o.Name == "CH1").Id;
            var calibration = new PressureCalibrationModule(id, NngPressureType.Gauge, NngCalibrationRole.User, false);
            try
            {
                // The defaults also give the unit text and the low and high limits. The first
                // point's index is 1.
                var defaults = calibration.ReadDefaultCalibrationPoint(out var unit, out var low, out var high);
                Assert.NotEmpty(defaults);
                Assert.Equal(1, defaults[0].Index);
                Assert.True(low < high);

                Assert.True(calibration.StartCalibration());
                // The arguments are the point index, the number of points (2 here), the reference
                // value and the calibrated value.
                Assert.True(calibration.WriteCalibrationPoint(1, 2, 0f, 0.5f));
                Assert.True(calibration.WriteCalibrationPoint(2, 2, 600f, 601.5f));
                Assert.True(calibration.ConfirmCalibration());

                // The read-back date must be today, and the unit text must match the defaults'
                // unit.
                var points = calibration.ReadCalibrationPoint(out var date, out var unitText);
                Assert.Equal(Today, date);
                Assert.Equal(unit, unitText);
                Assert.Equal(new[] { 1, 2 }, points.Select(o => o.Index));
                Assert.Equal(new[] { 0d, 600d }, points.Select(o => o.RefValue));
                Assert.Equal(new[] { 0.5, 601.5 }, points.Select(o => o.CalValue));
                float refVal = 0, calVal = 0;
                Assert.True(calibration.ReadCalibrationPoint(2, ref refVal, ref calVal));
                Assert.Equal((600f, 601.5f), (refVal, calVal));
                // Only points 1 and 2 were written, so index 3 reads back false.
                Assert.False(calibration.ReadCalibrationPoint(3, ref refVal, ref calVal));
                Assert.True(calibration.AborbCalibration());
            }
            finally
            {
                // Restores the module whether or not the asserts passed, so later tests start from
                // its stored calibration.
                BackendHost.Request(MethodName.Restore, new NngModuleCalibration { Id = id, Role = NngCalibrationRole.User });
            }
        }

        [Fact]
        public void Humidity_PointsWrittenAndConfirmedBecomeTheModulesHistory()
        {
            // Disposing the probe at the end stops both the probe and socat.
            using var probe = new ProbeOnPty(UiPorts.HTPort);
            // The probe's module takes its lasting Id when it comes online.
            var calibration = new HTCalibrationModule(Module(o => o.Name == "CH3" && o.IsOnline).Id, 0, 100);

            var defaults = calibration.ReadDefaultCalibrationPoint(out var unit, out var low, out var high);
            Assert.Equal("%RH", unit);
            Assert.Equal(new[] { 10d, 50d, 90d }, defaults.Select(o => o.RefValue));
            Assert.Equal((0d, 100d), (low, high));

            Assert.True(calibration.StartCalibration());
            Assert.True(calibration.WriteCalibrationPoint(1, 3, 10f, 11.5f));
            // Point 2 edited again: the second value replaces the first.
            Assert.True(calibration.WriteCalibrationPoint(2, 3, 50f, 60f));
            // Point 2 reads back 52.25, not 60.
            Assert.True(calibration.WriteCalibrationPoint(2, 3, 50f, 52.25f));
            Assert.True(calibration.WriteCalibrationPoint(3, 3, 90f, 88f));
            Assert.True(calibration.ConfirmCalibration());

            var points = calibration.ReadCalibrationPoint(out var date, out _);
            Assert.Equal(Today, date);
            Assert.Equal(new[] { 10d, 50d, 90d }, points.Select(o => o.RefValue));
            Assert.Equal(new[] { 11.5, 52.25, 88 }, points.Select(o => o.CalValue));
        }
    }
}
