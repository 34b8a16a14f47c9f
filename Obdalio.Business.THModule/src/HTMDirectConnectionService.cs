/*
 * Runs a polling loop that moves one humidity/temperature module through its connection states
 * over a serial client. The constructor builds the module, a universal-protocol dispatcher on the
 * client, and the module's feature and communication parameters. OnRunning then moves the module
 * from Uninitial/Offline through WaitForPolling and Configing to Online. In Online, each pass runs
 * one queued asynchronous command and reads live data into the module and its channel. If no data
 * arrives for longer than the timeout, a firmware-version probe either keeps the link alive or
 * takes the module offline and stops the loop.
 */
using System;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Protocols.Universal;
using Obdalio.Business.THModule.Commands;

namespace Obdalio.Business.THModule
{
    public class HTMDirectConnectionService : BaseModuleDirectConnectionService, IDisposable
    {
        private HTModule _HTModule;
        /// <summary>
        /// The setter also stores the module in the base Module property, so base-class code works
        /// on the same instance; assign through this property, not the field.
        /// </summary>
        public HTModule HTModule
        {
            get => _HTModule;
            protected set
            {
                _HTModule = value;
                Module = value;
            }
        }

        /// <summary>
        /// The caller supplies the version so the feature is known before Initialize runs; the
        /// module is named from moduleMame, while the base service takes the serial client's name.
        /// </summary>
        public HTMDirectConnectionService(string moduleMame, XSerialClient client, XVersion version) : base(client.Name, true)
        {
            HTModule = new HTModule(moduleMame);
            var dispatcher = new iUniversalDispatcher(client);
            HTModule.SetFeature(new HTModuleFeature(version));
            HTModule.SetCommParams(new HTMCommParams(dispatcher, (byte)99));
        }

        protected override void OnRunning()
        {
            // configErrorCounter counts failed Initialize attempts since Configing was entered;
            // timebase is the tick of the last sign of life from the device, used by the Online
            // timeout.
            var configErrorCounter = 0;
            var timebase = Environment.TickCount64;
            while (!_CancellationToken.IsCancellationRequested)
            {
                // Every state except Online ends with continue, which skips the 500 ms wait at the
                // bottom, so transitions and configuration retries run back to back; only Online
                // pauses between passes.
                switch (HTModule.ModuleStatus)
                {
                    case ModuleStatus.Uninitial:
                    case ModuleStatus.Offline:
                        if (IsPolled)
                        {
                            configErrorCounter = 0;
                            HTModule.SetModuleStatus(ModuleStatus.Configing);
                        }
                        else
                        {
                            HTModule.SetModuleStatus(ModuleStatus.WaitForPolling);
                        }
                        continue;
                    case ModuleStatus.WaitForPolling:
                        if (OnPolling())
                        {
                            configErrorCounter = 0;
                            HTModule.SetModuleStatus(ModuleStatus.Configing);
                        }
                        continue;
                    case ModuleStatus.Configing:
                        if (HTModule.Initialize())
                        {
                            timebase = Environment.TickCount64;
                            HTModule.SetModuleStatus(ModuleStatus.Online);
                        }
                        else
                        {
                            // Because of the pre-increment, the fourth consecutive failure
                            // (counter reaches 4) sets Offline; a later pass re-enters Configing
                            // with the counter reset once IsPolled holds.
                            if (++configErrorCounter > 3) HTModule.SetModuleStatus(ModuleStatus.Offline);
                        }
                        continue;
                    case ModuleStatus.Online:
                        HTModule.AsyncCommandMgr.ExecuteSingle();
                        if (GetLiveData(out HTMLiveData liveData))
                        {
                            timebase = Environment.TickCount64;
                            HTModule.LiveData = liveData;
                            HTModule.Channel.SetProcessValues(liveData.HumidityUnit, new double[] { liveData.HumidityValue },
                                liveData.TemperatureUnit, new double[] { liveData.TemperatureValue });
                        }
                        else
                        {
                            // Example: the last good read was at tick 10000 and reads keep
                            // failing; at tick 12001 the gap is 2001 ms, so the firmware version
                            // is queried; success resets timebase, failure marks Offline and stops
                            // the loop.
                            if (Environment.TickCount64 - timebase > 2000)//超时2秒  ht 开启突发模式的响应持续1.5s，因此超时设长一点
                            {
                                if (HTModuleCommands.GetFirmwareVersion(HTModule.HTMCommParams, out string FirmwareVersion))
                                {
                                    timebase = Environment.TickCount64;
                                }
                                else
                                {
                                    HTModule.SetModuleStatus(ModuleStatus.Offline);
                                    Stop();
                                }
                            }
                        }
                        break;
                    default:
                        continue;
                }
                _RunningInervalEvent?.WaitOne(500);
            }
        }

        private bool OnPolling()
        {
            return true;
        }

        /// <summary>
        /// Expects at least six fields, in this order: humidity value, unit, over-range flag, then
        /// temperature value, unit, over-range flag. An unparsable number becomes NaN and an
        /// unparsable flag becomes false, yet the read still counts as a success; fewer fields or a
        /// failed read give a default HTMLiveData and false.
        /// </summary>
        private bool GetLiveData(out HTMLiveData liveData)
        {
            if (HTModule.HTMCommands.ReadLiveData(out string[] readData)) 
            {
                if (readData != null && readData.Length > 5)
                {
                    if(!float.TryParse(readData[0], out float humidityValue))
                    {
                        humidityValue = float.NaN;
                    }
                    var humidityUnit = HumidityUnit.ParseName(readData[1].ToUpper());
                    if (!bool.TryParse(readData[2], out bool isHumidityOverRange))
                    {
                        isHumidityOverRange = false;
                    };
                    if (!float.TryParse(readData[3], out float temperatureValue))
                    {
                        temperatureValue = float.NaN;
                    }
                    var temperatureUnit = TemperatureUnit.ParseName(readData[4]);
                    if (!bool.TryParse(readData[5], out bool isTemperatureOverRange))
                    {
                        isTemperatureOverRange = false;
                    };
                    liveData = new HTMLiveData(humidityValue, humidityUnit, isHumidityOverRange, temperatureValue, temperatureUnit, isTemperatureOverRange);
                    return true;
                }
            }
            liveData = new HTMLiveData();
            return false;
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// disposedValue lets Unitialize run at most once, and only through the explicit Dispose
        /// path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Unitialize();
                }
                disposedValue = true;
            }
        }
        
        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
