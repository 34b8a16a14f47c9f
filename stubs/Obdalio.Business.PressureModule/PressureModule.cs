// Stand-in for the pressure-module driver Obdalio.Business.PressureModule (serial pressure modules of
// the instrument). No module is attached here: SimulatedPressureSensor makes readings that move (a slow
// wave plus noise around a set level), and the module commands act on it (zero, reading rate, a
// calibration table kept in memory). Units, ranges, filter, stability, tare and statistics are the
// real framework's (Obdalio.Business.Pressure).
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule.Commands;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Protocols.Universal;

namespace Obdalio.Business.PressureModule
{
    public abstract class PressureModule : BaseModule
    {
        public PressureChannel Channel { get; protected set; }

        protected PressureModule(string name, string sn, string id, bool isInnerModule)
            : base(name, sn, id, ModuleCategory.Pressure, isInnerModule)
        {
            Channel = new PressureChannel(Guid.NewGuid(), ChannelType.Mechanical, "PressureChannel", this);
            Channels = new BaseChannel[] { Channel };
        }
    }

    /// <summary>A module on a channel of the instrument (here: the simulated sensor).</summary>
    public class AdditelPressureModule : TelveriaPressureModule
    {
        internal AdditelPressureModule(string name, bool isInnerModule, SimulatedPressureSensor sensor) : base(name, isInnerModule, sensor)
        {
        }
    }

    /// <summary>Readings as the module last sent them (kPa slots; NaN where none).</summary>
    public class PMLiveData
    {
        public float[] Values { get; }
        public PressureUnit Unit { get; }

        public PMLiveData(float[] values, PressureUnit unit)
        {
            Values = values;
            Unit = unit;
        }
    }

    public static class TelveriaPressureModuleAccuracy
    {
        /// <summary>"0.01%FS" → 0.01 % of full scale; any other text is kept as text. digits is the resolution it is meant for.</summary>
        public static bool AnalyzeAccuracy(string text, int digits, out TAccuracy accuracy)
        {
            var t = (text ?? string.Empty).Trim();
            if (t.EndsWith("%FS", StringComparison.OrdinalIgnoreCase)
                && double.TryParse(t.Substring(0, t.Length - 3), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var percent))
            {
                accuracy = new TFullScaleAccuracy(percent);
                return true;
            }
            accuracy = new TTextualAccuracy(t);
            return false;
        }
    }

    public class PMFeature
    {
        public XVersion SWVersion { get; }
        public bool IsOverPressureRecordSupport => true;
        public bool IsUserCalibrationSupport => true;
        public bool IsFactoryCalibrationSupport => true;
        public bool IsCalibrationDataWriteDirectSupport => true;
        public bool IsCalibrationDataReadSupport => true;

        public PMFeature(XVersion swVersion)
        {
            SWVersion = swVersion;
        }
    }

    public class PMCommParams : BaseModuleCommParams
    {
        public PMCommParams(Obdalio.Comm.Dispatcher.IDispatcher dispatcher) : base(dispatcher)
        {
        }
    }

    public class TelveriaPressureModule : PressureModule
    {
        public PMFeature Feature { get; private set; }
        public TelveriaPMCommands PMCommands { get; private set; }
        public bool AsSystemATM { get; private set; }
        /// <summary>Only an absolute-reading module can give the atmosphere.</summary>
        public bool IsAvailableAsATM => Channel.PressureFunctionalItems.Any(o => o.InnerRange.PType == PressureType.A);
        internal SimulatedPressureSensor Sensor { get; }
        public PMLiveData LiveData { get; set; }
        private CancellationTokenSource _ATMSubscribe;

        private static Timer _ATMTimer;

        /// <summary>A module with no sensor (the backend's virtual channel uses this).</summary>
        public TelveriaPressureModule(string name, bool isInnerModule) : this(name, isInnerModule, null)
        {
        }

        internal TelveriaPressureModule(string name, bool isInnerModule, SimulatedPressureSensor sensor)
            : base(name, sensor?.SN ?? string.Empty, "PM@" + (sensor?.SN ?? name), isInnerModule)
        {
            Sensor = sensor;
            SWVersion = new XVersion("1.0.0.0");
            Feature = new PMFeature(SWVersion);
            CommParams = new PMCommParams(new iUniversalDispatcher(new XEmptyClient()));
            PMCommands = new TelveriaPMCommands(sensor);
            Commands = PMCommands;
        }

        public override bool Initialize()
        {
            if (Sensor == null)
                return false;
            var option = new TPressureRangeOption(4, 6);
            option.SetRangeLimit(Sensor.PType, PressureUnit.kPa, Sensor.LRV_kPa, Sensor.URV_kPa);
            var range = new TPressureRange("InnerRange", Sensor.PType, PressureUnit.kPa, Sensor.LRV_kPa, Sensor.URV_kPa, 5, 5, new TFullScaleAccuracy(0.02), option);
            Channel.SetFunctionalItems(new IFunctionalItem[] { new PressureFunctionalItem(Guid.NewGuid(), Channel, range) }, 0);
            Channel.InitializeProcessVariableManager();
            Channel.InitializeProcessFunctionManager();
            return true;
        }

        public override bool UnInitialize() => true;

        public void SetAsSystemATM(bool value)
        {
            AsSystemATM = value;
        }

        /// <summary>The atmosphere taken once from a fixed value (no module publishes it).</summary>
        public void UpdateATMValueOnce(double value, PressureUnit unit)
        {
            AtmosphericPressure.Value_kPa = PressureUnit.ConverttoKPa(value, unit);
        }

        /// <summary>The module's reading becomes the atmosphere, once a second, and is handed to publish.</summary>
        public static void StartATMPublish(Action<double> publish, TelveriaPressureModule module)
        {
            StopATMPublish();
            _ATMTimer = new Timer(_ =>
            {
                var pv = module.Channel.SelectedPressureFunctionalItem?.VarMgr.Ref.PV as TPressureVar;
                if (pv == null || double.IsNaN(pv.Value)) return;
                AtmosphericPressure.Value_kPa = pv.Value_kPa;
                publish?.Invoke(pv.Value_kPa);
            }, null, 0, 1000);
        }

        public static void StopATMPublish()
        {
            _ATMTimer?.Dispose();
            _ATMTimer = null;
        }

        /// <summary>receive blocks until the next published atmosphere (kPa), which then applies.</summary>
        public void StartATMSubscribe(Func<double> receive)
        {
            StopATMSubscribe();
            var cts = _ATMSubscribe = new CancellationTokenSource();
            new Thread(() =>
            {
                while (!cts.IsCancellationRequested)
                {
                    try
                    {
                        var atm = receive();
                        if (!cts.IsCancellationRequested && !double.IsNaN(atm))
                            AtmosphericPressure.Value_kPa = atm;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(1000);
                    }
                }
            }) { IsBackground = true, Name = Name + " ATM" }.Start();
        }

        public void StopATMSubscribe()
        {
            _ATMSubscribe?.Cancel();
            _ATMSubscribe = null;
        }
    }

    public class PMDirectConnectionService : BaseModuleDirectConnectionService
    {
        public TelveriaPressureModule PModule { get; }

        public PMDirectConnectionService(string moduleName, SimulatedPressureSensor sensor) : base(moduleName, true)
        {
            PModule = new AdditelPressureModule(moduleName, true, sensor);
            Module = PModule;
        }

        /// <summary>Initializes the module once, then reads it at its reading rate.</summary>
        protected override void OnRunning()
        {
            PModule.SetModuleStatus(ModuleStatus.Configing);
            if (!PModule.Initialize())
            {
                PModule.SetModuleStatus(ModuleStatus.Offline);
                return;
            }
            PModule.SetModuleStatus(ModuleStatus.Online);
            while (!_CancellationToken.IsCancellationRequested)
            {
                PModule.AsyncCommandMgr.ExecuteSingle();
                PModule.Channel.SetProcessValues(PModule.Sensor.PType, PressureUnit.kPa, new[] { PModule.Sensor.Read() });
                var rate = PModule.Channel.SelectedPressureFunctionalItem?.ReadingRate;
                var interval = rate == null || rate.Item2 <= 0 ? 333 : rate.Item1 * 1000 / rate.Item2;
                _RunningInervalEvent.WaitOne(Math.Max(50, interval));
            }
            PModule.SetModuleStatus(ModuleStatus.Offline);
        }
    }

    /// <summary>
    /// A pressure sensor that is not there: Level (kPa, in PType) plus a slow wave and noise, less the
    /// zero offset the module was zeroed with.
    /// </summary>
    public class SimulatedPressureSensor
    {
        private readonly Random _Random = new Random();
        private readonly DateTime _Start = DateTime.Now;

        public string SN { get; }
        public PressureType PType { get; }
        public double LRV_kPa { get; }
        public double URV_kPa { get; }
        public double Level_kPa { get; set; }
        public double ZeroOffset_kPa { get; set; }

        public SimulatedPressureSensor(string sn, PressureType pType, double lrv_kPa, double urv_kPa, double level_kPa)
        {
            SN = sn;
            PType = pType;
            LRV_kPa = lrv_kPa;
            URV_kPa = urv_kPa;
            Level_kPa = level_kPa;
        }

        public double ReadRaw()
        {
            var span = URV_kPa - LRV_kPa;
            var t = (DateTime.Now - _Start).TotalSeconds;
            return Level_kPa + span * 0.002 * Math.Sin(t / 5) + span * 0.00005 * (_Random.NextDouble() - 0.5);
        }

        public double Read() => ReadRaw() - ZeroOffset_kPa;
    }

    public class PMOverPressureRecordItem
    {
        public double Value_kPa { get; set; }
        public bool IsDateTimeHave { get; set; }
        public DateTime DateTime { get; set; }
    }
}
