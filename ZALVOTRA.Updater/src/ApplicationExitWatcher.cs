/*
 * Signals application exit between processes through three named events, each named by a fixed
 * prefix plus the lowercased app name. The process to be closed creates an ApplicationExitWatcher
 * and calls Start with a handler. A background task sets the start event, waits on the auto-reset
 * exit event, runs the handler once, then clears start and sets stop. Another process calls
 * NotifyAppExit to set the exit event, and polls IsAppRunning or IsAppExited to test the start and
 * stop events without blocking. Stop cancels the wait, and Dispose closes the watcher's handles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.Threading.Tasks;

namespace Obdalio.OS
{
    public class ApplicationExitWatcher : IDisposable
    {
        #region 属性

        public const string ExitNotifyEventPrefix = "EXIT_REQUEST";
        public const string ExitWatcherStartEventPrefix = "EXITWATCHER_START";
        public const string ExitWatcherStopEventPrefix = "EXITWATCHER_STOP";

        /// <summary>
        /// Auto-reset: one Set releases a single wait and then clears itself, so each exit request
        /// is consumed once.
        /// </summary>
        private EventWaitHandle _ExitNotifyEvent = null;

        /// <summary>
        /// Manual-reset: stays set until Start's task clears it, so other processes can read it
        /// with WaitOne(0) at any time.
        /// </summary>
        private EventWaitHandle _ExitWatcherStartEvent = null;

        private EventWaitHandle _ExitWatcherStopEvent = null;

        /// <summary>
        /// Created inside the watcher task and set back to null when that task ends, so it is null
        /// both before the task starts and after it finishes.
        /// </summary>
        private CancellationTokenSource _CTS = null;

        #endregion

        /// <summary>
        /// The constructor only creates or opens the three events; the initial false state applies
        /// only when an event is newly created. Start's task is what sets and clears them.
        /// </summary>
        public ApplicationExitWatcher(string appName)
        {
            _ExitNotifyEvent = OpenEvent(EventResetMode.AutoReset, GetExitNotifyEventNameByAppName(appName));
            _ExitWatcherStartEvent = OpenEvent(EventResetMode.ManualReset, GetExitWatcherStartEventPrefixNameByAppName(appName));
            _ExitWatcherStopEvent = OpenEvent(EventResetMode.ManualReset, GetExitWatcherStopEventPrefixNameByAppName(appName));
        }

        /// <summary>
        /// The watcher handles at most one exit request per Start, because the loop always breaks
        /// after the first one. While it waits, the start event is set. After the handler returns,
        /// or after Stop ends the wait, start is cleared and stop is set.
        /// </summary>
        public void Start(Action exitHandle)
        {
            var task = new Task(() =>
            {
                // Clearing the exit event first drops any request left from before, so only
                // requests arriving after the task starts run the handler.
                _ExitNotifyEvent?.Reset();
                _ExitWatcherStopEvent?.Reset();
                _ExitWatcherStartEvent?.Set();
                _CTS = new CancellationTokenSource();
                while (!_CTS.IsCancellationRequested)
                {
                    // The wait ends on an exit notification or when Stop cancels the watcher.
                    if (WaitHandle.WaitAny(new WaitHandle[] { _ExitNotifyEvent, _CTS.Token.WaitHandle }) != 0)
                        break;
                    exitHandle?.Invoke();
                    break;
                }
                // Start is cleared before stop is set, so IsAppExited turns true only after
                // exitHandle has returned or Stop has ended the wait.
                _ExitWatcherStartEvent?.Reset();
                _ExitWatcherStopEvent?.Set();
                // With the source cleared, a later Start creates a fresh one.
                _CTS = null;
            });
            // Start returns as soon as the task is scheduled, possibly before the start event is
            // set, so IsAppRunning can still report false just after this call.
            task.Start();
        }

        public void Stop()
        {
            // While _CTS is null (before the task creates it or after it ends), this call does
            // nothing.
            _CTS?.Cancel();
        }

        # region 静态方法

        /// <summary>
        /// Fallback table of one event per name for this process. Entries are never removed here,
        /// so each event lasts as long as the process.
        /// </summary>
        private static readonly Dictionary<string, EventWaitHandle> s_LocalEvents = new Dictionary<string, EventWaitHandle>();

        /// <summary>
        /// Opens the named event. Where the runtime has no named events (.NET on Linux), a name stands
        /// for one event of this process; each call gets its own handle to it, so closing a handle
        /// leaves the event.
        /// </summary>
        private static EventWaitHandle OpenEvent(EventResetMode mode, string name)
        {
            try
            {
                return new EventWaitHandle(false, mode, name);
            }
            catch (PlatformNotSupportedException)
            {
                EventWaitHandle local;
                lock (s_LocalEvents)
                {
                    if (!s_LocalEvents.TryGetValue(name, out local))
                        s_LocalEvents[name] = local = new EventWaitHandle(false, mode);
                }
                // The wrapper shares the table event's OS handle with ownsHandle false, which is
                // why closing the wrapper leaves the underlying event open.
                return new EventWaitHandle(false, mode) { SafeWaitHandle = new SafeWaitHandle(local.SafeWaitHandle.DangerousGetHandle(), false) };
            }
        }

        /// <summary>
        /// Returns true whenever appName is non-empty and no exception occurs, whether or not any
        /// watcher is waiting. The handle opened here is closed again before returning.
        /// </summary>
        public static bool NotifyAppExit(string appName)
        {
            bool result = false;
            EventWaitHandle hEvent = null;
            try
            {
                if (!string.IsNullOrEmpty(appName))
                {
                    hEvent = OpenEvent(EventResetMode.AutoReset, GetExitNotifyEventNameByAppName(appName));
                    hEvent?.Set();
                    result = true;
                }
            }
            finally
            {
                if (hEvent != null)
                {
                    hEvent.Close();
                    hEvent = null;
                }
            }
            return result;
        }

        /// <summary>
        /// WaitOne(0) reads the start event's state without blocking. If no watcher has ever set
        /// it, the event is found unset and the result is false.
        /// </summary>
        public static bool IsAppRunning(string appName)
        {
            bool running = false;
            EventWaitHandle startEvent = null;
            try
            {
                if (!string.IsNullOrEmpty(appName))
                {
                    startEvent = OpenEvent(EventResetMode.ManualReset, GetExitWatcherStartEventPrefixNameByAppName(appName));
                    running = startEvent.WaitOne(0);
                }
            }
            finally
            {
                if (startEvent != null)
                {
                    startEvent.Close();
                    startEvent = null;
                }
            }

            return running;
        }

        /// <summary>
        /// True only when start is clear and stop is set. Never started gives false/false, so
        /// false; waiting gives start set, so false; finished gives true.
        /// </summary>
        public static bool IsAppExited(string appName)
        {
            bool exited = false;
            EventWaitHandle startEvent = null;
            EventWaitHandle stopEvent = null;
            try
            {
                if (!string.IsNullOrEmpty(appName))
                {
                    startEvent = OpenEvent(EventResetMode.ManualReset, GetExitWatcherStartEventPrefixNameByAppName(appName));
                    stopEvent = OpenEvent(EventResetMode.ManualReset, GetExitWatcherStopEventPrefixNameByAppName(appName));
                    bool isStarted = startEvent.WaitOne(0);
                    bool isStopped = stopEvent.WaitOne(0);
                    exited = !isStarted && isStopped;
                }
            }
            finally
            {
                if (startEvent != null)
                {
                    startEvent.Close();
                    startEvent = null;
                }
                if (stopEvent != null)
                {
                    stopEvent.Close();
                    stopEvent = null;
                }
            }

            return exited;
        }

        /// <summary>
        /// For app name "MyApp" this gives "EXIT_REQUEST@myapp". The name is lowercased, so callers
        /// that differ only in case share the same events.
        /// </summary>
        public static string GetExitNotifyEventNameByAppName(string appName)
        {
            return ExitNotifyEventPrefix + "@" + appName.ToLower();
        }

        private static string GetExitWatcherStartEventPrefixNameByAppName(string appName)
        {
            return ExitWatcherStartEventPrefix + "@" + appName.ToLower();
        }

        private static string GetExitWatcherStopEventPrefixNameByAppName(string appName)
        {
            return ExitWatcherStopEventPrefix + "@" + appName.ToLower();
        }

        # endregion

        #region IDisposable接口

        private bool disposedValue;

        /// <summary>
        /// disposedValue makes repeated calls no-ops. Only the three handles are closed; a running
        /// watcher task is not cancelled here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _ExitNotifyEvent?.Close();
                    _ExitNotifyEvent = null;
                    _ExitWatcherStartEvent?.Close();
                    _ExitWatcherStartEvent = null;
                    _ExitWatcherStopEvent?.Close();
                    _ExitWatcherStopEvent = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
