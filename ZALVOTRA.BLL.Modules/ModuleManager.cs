/*
 * Keeps the connection services for the instrument's channels and looks for humidity/temperature
 * probes on the configured serial ports. The constructor splits the channel setting into simulated
 * channels, which Start turns into services once, and serial channels, which a timer probes in
 * Scan. Changes to the service list happen under one lock, while the slow serial probing runs
 * outside it. Status changes of every added module pass through one handler, which loads stored
 * settings for a module coming online and then raises OnModuleStatusChanged.
 */
using System.IO.Ports;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Business.THModule;
using Obdalio.Business.THModule.Commands;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.Protocols.Universal;
using ZALVOTRA.Common;

namespace ZALVOTRA.BLL.Modules
{
    /// <summary>
    /// The modules on the instrument's channels CH1..CH5. Which channel has what is the setting
    /// ZALVOTRA_CHANNELS ("CH1=sim;CH2=sim;CH3=/dev/ttyS3"): "sim" is a simulated pressure module, any
    /// other value a serial port a humidity/temperature probe may be plugged into. Ports are looked
    /// at every two seconds: a probe that answers gets a connection service; a service whose module
    /// went offline (its loop ended) is dropped, so the probe is found again when it comes back.
    /// </summary>
    public class ModuleManager
    {
        private const string ChannelsSetting = "ZALVOTRA_CHANNELS";
        private const string DefaultChannels = "CH1=sim;CH2=sim";

        /// <summary>
        /// The environment variable is read once, when the type is first used, so later changes to
        /// it do not affect Instance.
        /// </summary>
        public static ModuleManager Instance { get; } = new ModuleManager(Environment.GetEnvironmentVariable(ChannelsSetting) ?? DefaultChannels);

        public TelveriaPressureModule VirtualPressureModule { get; set; }

        /// <summary>A module's status changed (an online module's stored settings are already in force).</summary>
        public event EventHandler<ModuleStatus> OnModuleStatusChanged;

        private readonly List<IModuleDirectConnectionService> _Services = new List<IModuleDirectConnectionService>();
        /// <summary>
        /// Filled only by the constructor and only read afterwards, so GetCOMs copies it without
        /// the lock.
        /// </summary>
        private readonly List<COMInfo> _COMs = new List<COMInfo>();
        private readonly List<(string name, SimulatedPressureSensor sensor)> _Simulated = new List<(string, SimulatedPressureSensor)>();
        private readonly object _Lock = new object();
        /// <summary>
        /// Non-null once Start has run, which makes Start a one-time step.
        /// </summary>
        private Timer _ScanTimer;
        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked, so a timer tick that arrives while a scan
        /// still runs returns at once.
        /// </summary>
        private int _Scanning;

        public ModuleManager(string channels)
        {
            foreach (var entry in channels.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splitting into at most two parts keeps a target that contains '=' whole. For
                // "CH3=/dev/ttyS3" the name is CH3, the index 3 and the target a serial port. An
                // entry without '=', or whose name is not CH followed by an integer, is ignored.
                // The CH prefix is case-sensitive, but "sim" is not.
                var parts = entry.Split(new[] { '=' }, 2);
                var name = parts[0].Trim();
                if (parts.Length < 2 || !name.StartsWith("CH") || !int.TryParse(name.Substring(2), out var index))
                    continue;
                var target = parts[1].Trim();
                if (target.Equals("sim", StringComparison.OrdinalIgnoreCase))
                    _Simulated.Add((name, SimulatedSensor(index)));
                else
                    _COMs.Add(new COMInfo { Name = name, PortName = target, ChannelIndex = index });
            }
        }

        /// <summary>Odd channels: a -100..700 kPa gauge module; even ones: a 0..200 kPa absolute (barometric) one.</summary>
        private static SimulatedPressureSensor SimulatedSensor(int index)
        {
            // Index 3 gives a gauge sensor named SIM003G, and index 2 an absolute one named
            // SIM002A.
            return index % 2 == 1
                ? new SimulatedPressureSensor($"SIM{index:000}G", PressureType.G, -100, 700, 250)
                : new SimulatedPressureSensor($"SIM{index:000}A", PressureType.A, 0, 200, 101.325);
        }

        /// <summary>The services of the modules found so far (the scanning starts with the first call).</summary>
        public List<IModuleDirectConnectionService> GetServices()
        {
            // Returning a copy lets callers iterate while Scan adds or removes services.
            Start();
            lock (_Lock)
                return _Services.ToList();
        }

        public List<COMInfo> GetCOMs() => _COMs.ToList();

        public void Start()
        {
            lock (_Lock)
            {
                if (_ScanTimer != null)
                    return;
                foreach (var (name, sensor) in _Simulated)
                    AddService(new PMDirectConnectionService(name, sensor));
                // A due time of 0 runs the first scan right away, and the timer repeats it every
                // 2000 ms on a thread-pool thread.
                _ScanTimer = new Timer(_ => Scan(), null, 0, 2000);
            }
        }

        private void AddService(BaseModuleDirectConnectionService service)
        {
            // Subscribing before service.Start catches the module's first status change.
            if (service.Module is BaseModule module)
                module.OnMoudleStatusChanged += Module_OnMoudleStatusChanged;
            _Services.Add(service);
            service.Start();
        }

        private void Module_OnMoudleStatusChanged(object sender, ModuleStatus status)
        {
            try
            {
                if (status == ModuleStatus.Online && sender is TelveriaPressureModule pm)
                    PMConfigHelper.LoadPMConfig(pm);
                else if (status == ModuleStatus.Online && sender is HTModule ht)
                    PMConfigHelper.LoadHTConfig(ht);
                OnModuleStatusChanged?.Invoke(sender, status);
            }
            catch (Exception ex)
            {
                // The exception is only logged, so a failing settings load or subscriber does not
                // reach the module that raised the event.
                LogHelper.Exception(ex);
            }
        }

        private void Scan()
        {
            if (Interlocked.Exchange(ref _Scanning, 1) == 1)
                return;
            try
            {
                lock (_Lock)
                {
                    // Only probe services are dropped, and simulated ones stay as long as the
                    // manager. The ToList copy allows removal during the loop.
                    foreach (var dead in _Services.OfType<HTMDirectConnectionService>().Where(o => !o.IsRunning).ToList())
                    {
                        LogHelper.Info($"{dead.HTModule.Name} on {dead.Name} offline");
                        _Services.Remove(dead);
                        Close(dead);
                    }
                }
                foreach (var com in _COMs)
                {
                    lock (_Lock)
                    {
                        // A channel that already has a service, matched by module name, is not
                        // probed again. The lock is released before TryConnectHT, so its serial
                        // I/O does not block GetServices.
                        if (_Services.Any(o => o.Module.Name == com.Name))
                            continue;
                    }
                    var service = TryConnectHT(com);
                    if (service != null)
                    {
                        lock (_Lock)
                            AddService(service);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
            finally
            {
                Interlocked.Exchange(ref _Scanning, 0);
            }
        }

        /// <summary>A probe is there when the port opens and it answers the live-data request.</summary>
        private static HTMDirectConnectionService TryConnectHT(COMInfo com)
        {
            // A port counts as present when it exists as a device file or when
            // SerialPort.GetPortNames lists it.
            if (!File.Exists(com.PortName) && !SerialPort.GetPortNames().Contains(com.PortName))
                return null;
            var client = new XSerialClient(com.PortName, 19200, Parity.None, 8, StopBits.One);
            if (!client.Connect())
                return null;
            var probe = new HTMCommParams(new iUniversalDispatcher(client), 99);
            if (!HTModuleCommands.GetFirmwareVersion(probe, out var version))
            {
                // Disconnecting after a failed probe frees the port for the next scan.
                client.Disconnect();
                return null;
            }
            LogHelper.Info($"HT probe {version} found on {com.PortName} ({com.Name})");
            return new HTMDirectConnectionService(com.Name, client, new XVersion(version));
        }

        private static void Close(IModuleDirectConnectionService service)
        {
            service.Stop();
            if (service is HTMDirectConnectionService ht)
            {
                // The client is read before Dispose and disconnected after it.
                var client = ht.HTModule.CommParams?.Dispatcher?.Client;
                ht.Dispose();
                client?.Disconnect();
            }
        }
    }
}
