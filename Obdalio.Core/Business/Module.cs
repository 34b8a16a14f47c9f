/*
 * Defines the module model: categories, status, channel types, the command interface, and
 * BaseModule, which holds a module's channels and status and raises an event only when the status
 * changes. BaseModuleDirectConnectionService owns the one background thread that works a module's
 * connection. Other threads hand work to that thread through AsyncCommandManager. A failure that
 * escapes the loop is logged and marks the module Offline. Prompt sounds go through one static
 * ModuleSounds that only raises Played with the prompt's name.
 */
using System.Collections.Concurrent;
using Obdalio.Comm.Dispatcher;
using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// Some names are kept twice (older and newer spellings used by callers); each pair has one value.
    /// </summary>
    public enum ModuleCategory
    {
        /// <summary>
        /// Aliases share a numeric value, so any name of a group parses to the same value, and
        /// ToString may give any name of that group.
        /// </summary>
        Base = 0,
        不定义 = Base,
        Pressure = 1,
        P = Pressure,
        压力模块 = Pressure,
        THModule = 2,
        TH = THModule,
        HT = THModule,
        T = THModule,
        HTCorrection = THModule,
        温湿度模块 = THModule,
    }

    public enum ModuleStatus
    {
        Uninitial,
        WaitForPolling,
        Configing,
        Online,
        Offline,
        /// <summary>A module with no connection of its own (the virtual channel) that has values.</summary>
        Available,
    }

    public enum ChannelType
    {
        Mechanical,
        Electrical,
        Virtual,
    }

    public interface IModuleCommands
    {
        bool ForwardCommand(string cmd, out string data, out string responseData);
        bool GetSerialNumber(out string value);
        bool GetFirmwareVersion(out XVersion v);
        bool GetHardwareVersion(out XVersion v);
        bool GetMFRDate(out string mfrDate);
        bool Zero(double referenceValue);
        bool SetReadingRate(int seconds, int count);
    }

    public abstract class BaseModuleCommParams
    {
        public IDispatcher Dispatcher { get; }

        protected BaseModuleCommParams(IDispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }
    }

    /// <summary>
    /// Commands queued by other threads and run one per pass by the module's own connection loop,
    /// so they never interleave with its polling on the port.
    /// </summary>
    public class AsyncCommandManager
    {
        private readonly ConcurrentQueue<Action> _Queue = new ConcurrentQueue<Action>();

        public void Enqueue(Action command) => _Queue.Enqueue(command);

        /// <summary>
        /// Runs at most one queued action per call, on the caller's thread; false means the queue
        /// was empty. An exception from the action reaches the caller, and the action is not
        /// retried because it was already dequeued.
        /// </summary>
        public bool ExecuteSingle()
        {
            if (!_Queue.TryDequeue(out var command))
                return false;
            command();
            return true;
        }
    }

    /// <summary>The prompt sounds a module asks for; the host decides what plays (Played).</summary>
    public class ModuleSounds
    {
        public event Action<string> Played;

        /// <summary>
        /// With no subscriber nothing plays; each prompt passes its own method name as the key.
        /// </summary>
        private void Play(string name) => Played?.Invoke(name);

        public void OnlinePromptFunc() => Play(nameof(OnlinePromptFunc));
        public void OfflinePromptFunc() => Play(nameof(OfflinePromptFunc));
        public void StartOverRangeAlarmFunc() => Play(nameof(StartOverRangeAlarmFunc));
        public void StopOverRangeAlarmFunc() => Play(nameof(StopOverRangeAlarmFunc));
        public void StartMeasurementStabledPromptFunc() => Play(nameof(StartMeasurementStabledPromptFunc));
        public void StopMeasurementStabledPromptFunc() => Play(nameof(StopMeasurementStabledPromptFunc));
    }

    public interface IModule
    {
        string Id { get; }
        string Name { get; }
        string SN { get; }
        ModuleCategory ModuleCategory { get; }
        ModuleStatus ModuleStatus { get; }
        bool IsOnline { get; }
        XVersion SWVersion { get; }
        BaseModuleCommParams CommParams { get; }
        IModuleCommands Commands { get; }
        BaseChannel[] Channels { get; }
    }

    public abstract class BaseModule : IModule
    {
        public string Id { get; protected set; }
        public string Name { get; protected set; }
        public string SN { get; protected set; }
        public ModuleCategory ModuleCategory { get; }
        public bool IsInnerModule { get; }
        public XVersion SWVersion { get; protected set; } = XVersion.Default;
        public BaseModuleCommParams CommParams { get; protected set; }
        public IModuleCommands Commands { get; protected set; }
        public BaseChannel[] Channels { get; protected set; } = new BaseChannel[0];
        public ModuleStatus ModuleStatus { get; private set; } = ModuleStatus.Uninitial;
        /// <summary>
        /// Available counts as online, so a module with no connection of its own is treated as
        /// reachable once it has values.
        /// </summary>
        public bool IsOnline => ModuleStatus == ModuleStatus.Online || ModuleStatus == ModuleStatus.Available;
        public AsyncCommandManager AsyncCommandMgr { get; } = new AsyncCommandManager();

        /// <summary>Shared by every module; null plays nothing.</summary>
        public static ModuleSounds Sounds { get; set; }

        /// <summary>
        /// Raised synchronously by SetModuleStatus on the thread that changed the status, which
        /// includes the connection thread after a failure.
        /// </summary>
        public event EventHandler<ModuleStatus> OnMoudleStatusChanged;

        protected BaseModule(string name, string sn, string id, ModuleCategory category, bool isInnerModule)
        {
            Name = name;
            SN = sn;
            Id = id;
            ModuleCategory = category;
            IsInnerModule = isInnerModule;
        }

        public void SetModuleStatus(ModuleStatus status)
        {
            // Setting the same status again raises nothing, so handlers see only transitions.
            if (ModuleStatus == status)
                return;
            ModuleStatus = status;
            OnMoudleStatusChanged?.Invoke(this, status);
        }

        public abstract bool Initialize();

        public abstract bool UnInitialize();

        public override string ToString() => $"{Name} ({Id})";
    }

    public interface IModuleDirectConnectionService
    {
        IModule Module { get; }
        string Name { get; }
        bool IsRunning { get; }
        void Start();
        void Stop();
    }

    /// <summary>
    /// Runs OnRunning on its own thread from Start until Stop; the loop paces itself on
    /// _RunningInervalEvent, which Stop sets so a waiting loop ends at once.
    /// </summary>
    public abstract class BaseModuleDirectConnectionService : IModuleDirectConnectionService
    {
        public IModule Module { get; protected set; }
        public string Name { get; }
        /// <summary>The module answers only when asked (no burst); OnPolling is skipped.</summary>
        public bool IsPolled { get; }
        /// <summary>
        /// False before Start and once the loop thread has ended, whether through Stop or an
        /// exception.
        /// </summary>
        public bool IsRunning => _Thread != null && _Thread.IsAlive;

        /// <summary>
        /// Before the first Start there is no source, so the token given is already cancelled.
        /// </summary>
        protected CancellationToken _CancellationToken => _Cts?.Token ?? new CancellationToken(true);
        /// <summary>
        /// Auto-reset: a Set wakes a waiting loop, or stays signalled until the loop's next wait
        /// consumes it.
        /// </summary>
        protected AutoResetEvent _RunningInervalEvent = new AutoResetEvent(false);
        private CancellationTokenSource _Cts;
        private Thread _Thread;

        protected BaseModuleDirectConnectionService(string name, bool isPolled)
        {
            Name = name;
            IsPolled = isPolled;
        }

        protected abstract void OnRunning();

        public void Start()
        {
            // A second Start while the thread is alive does nothing; once it has ended, a new
            // source and a new thread are made.
            if (IsRunning)
                return;
            _Cts = new CancellationTokenSource();
            // Background thread, so it does not keep the process alive on exit.
            _Thread = new Thread(() =>
            {
                try
                {
                    OnRunning();
                }
                catch (Exception ex)
                {
                    Log.LogHelper.Exception(ex);
                    // Only a BaseModule can be marked Offline; other IModule kinds keep their
                    // status.
                    if (Module is BaseModule m) m.SetModuleStatus(ModuleStatus.Offline);
                }
            })
            { IsBackground = true, Name = Name };
            _Thread.Start();
        }

        public void Stop()
        {
            // Stop does not wait for the thread, so IsRunning may stay true until the loop sees
            // the cancellation.
            _Cts?.Cancel();
            _RunningInervalEvent.Set();
        }

        /// <summary>Stops the loop and releases the module's resources.</summary>
        public void Unitialize()
        {
            Stop();
            // Joining its own thread would never return, so a call from inside the loop skips the
            // wait. Otherwise it waits up to 3 s and then uninitializes the module even if the
            // loop is still running.
            if (_Thread != null && _Thread != Thread.CurrentThread)
                _Thread.Join(3000);
            (Module as BaseModule)?.UnInitialize();
        }
    }
}
