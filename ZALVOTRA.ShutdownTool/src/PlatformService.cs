/*
 * Single shared instance that starts and stops the hardware services and relaunches the main
 * program on a power-on signal. Initialize opens the EApi library, starts the monitoring, battery,
 * power and digital I/O services, and subscribes to the power events. It then saves the backlight
 * level into Brightness and sets the backlight to zero. When PowerOn fires, the services are
 * stopped and the main program is launched. If it starts, the saved brightness is restored and
 * this application shuts down.
 */
using Obdalio.Platform.Aaeon;
using Obdalio.Platform.Aaeon.Power;
using System;
using Obdalio.Platform.Aaeon.Structures;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace ZALVOTRA.ShutdownTool
{
    public class PlatformService
    {
        // -----------------------------------------------------------------------
        /**
        @brief
            Private constructor for creating the only instance
        @param NullPtr
        @return NullPtr
        @note
        */
        private PlatformService()
        { }
        // -----------------------------------------------------------------------
        /**
        @brief
            The instance for the Aaeon service
        @param NullPtr
        @return NullPtr
        @note
        */
        public static PlatformService AaeonInstance = new PlatformService();
        /// <summary>
        /// Holds 100 until Initialize overwrites it with the level read before blanking. PowerOn
        /// writes that level back.
        /// </summary>
        public static int Brightness = 100;

        // -----------------------------------------------------------------------
        /**
        @brief
            initialize service
        @param NullPtr
        @note
        */
        public void Initialize()
        {
            EApiStatus status = EApi.EApiLibInitialize(true);
            HWMonitor.Start();
            DIOs_T4P.StartRunning();
            BatteryManager.StartRunning();
            PowerManager.Instance.Start();
            DIOs_T4P.PowerOn += PowerOn;
            DIOs_T4P.PowerOff += PowerOff;
            Backlight.GetBrightness(out Brightness);
            Backlight.SetBrightness(0);
        }

        /// <summary>
        /// Any exception is swallowed, so a stop call that throws skips the steps after it.
        /// </summary>
        public void Uninitialize()
        {
            try
            {
                HWMonitor.Stop();
                BatteryManager.StopRunning();
                PowerManager.Instance.Stop();
                DIOs_T4P.StopRunning();
                EApi.EApiLibUnInitialize();
            }
            catch (Exception)
            {
            }
        }
        private void PowerOff()
        {
        }
        private void PowerOn()
        {
            GC.Collect();
            // Resolves two levels above the tool's base directory. If the executable is missing,
            // the event is ignored and all services keep running.
            string uiExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../../program/current/ZALVOTRA.exe");

            if (!File.Exists(uiExe))
            {
                return;
            }
            Uninitialize();

            var p = new Process();
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.FileName = uiExe;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardOutput = true;
            var ret = p.Start();
            if (ret)
            {
                // Uninitialize closed the library above, so it is reopened just long enough to
                // restore the backlight.
                EApi.EApiLibInitialize(true);
                Backlight.SetBrightness(Brightness);
                EApi.EApiLibUnInitialize();

                // Runs the shutdown on the application's dispatcher, then ends the process with
                // exit code 0.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.Shutdown();
                    Environment.Exit(0);
                });
            }
        }
        public void Shutdown()
        {
            Process.Start("shutdown", "/s /t 0");  
        }


    }
}
