/*
 * Turns the contents of Configs\Debug.json under the application base into events by polling the
 * file. The constructor reads the file once to seed AdapterIsOnline. StartMonitor runs ReadStatus
 * every 500 ms on a System.Threading.Timer. ReadStatus raises AdapterInstered or AdapterRemoved
 * when the file's adapter flag differs from the property. It raises the press events for the
 * one-second and three-second flags, clearing each flag in the file first. Every event is raised
 * on a thread-pool thread, so WPF handlers must marshal to the dispatcher. ReadDebugConfig creates
 * the file or writes defaults when needed and returns null on any error, which makes a tick do
 * nothing.
 */
using System;
using System.IO;
using System.Threading;
using PrinoTo.Utils;

#pragma warning disable CS0108, CS0114

namespace PrinoTo.Framework.AppServices
{
    /// <summary>
    /// 虚拟设备管理器
    /// </summary>
    public class VirtualEventMonitor
    {
        /// <summary>
        /// Value is read immediately, so the instance is built during type initialization, just as
        /// with a plain field initializer.
        /// </summary>
        public static VirtualEventMonitor Instance = new Lazy<VirtualEventMonitor>(() => new VirtualEventMonitor()).Value;

        private Timer statusTimer;

        /// <summary>
        /// 适配器是否在线
        /// </summary>
        public bool AdapterIsOnline { get; set; }

        /// <summary>
        /// 既可视化检测到适配器被插入
        /// </summary>
        public event EventHandler AdapterInstered;

        /// <summary>
        /// 可视化检测到适配器拔出
        /// </summary>
        public event EventHandler AdapterRemoved;

        /// <summary>
        /// 单击断口时触发
        /// </summary>
        public event EventHandler OpenKeyOnePress;

        /// <summary>
        /// 长按按钮超过三秒时触发此事件
        /// </summary>
        public event EventHandler OpenKeyThreePress;

        private VirtualEventMonitor()
        {
            var starterConfig = ReadDebugConfig();
            // If the file cannot be read, the adapter starts as offline.
            AdapterIsOnline = starterConfig != null && starterConfig.AdapterIsOnline;
        }

        /// <summary>
        /// Timer callback; the state argument is the null passed in StartMonitor.
        /// </summary>
        private void ReadStatus(object status)
        {
            var starterConfig = ReadDebugConfig();
            if (starterConfig != null)
            {
                #region 检测适配器插拔状态

                if (starterConfig.AdapterIsOnline)
                {
                    // Fires when the file says online and the property says offline.
                    if (!AdapterIsOnline) AdapterInstered?.Invoke(this, null);
                }
                else
                {
                    // Fires when the file says offline and the property says online.
                    if (AdapterIsOnline) AdapterRemoved?.Invoke(this, null);
                }

                #endregion

                #region 检测OpenKeyOnePress和OpenKeyThreePress事件

                if (starterConfig.OneSecondPress)
                {
                    // The flag is cleared and saved before the event fires, so the next tick 500
                    // ms later does not raise the same press again, even if a handler throws.
                    starterConfig.OneSecondPress = false;
                    WriteDebugConfig(starterConfig);
                    OpenKeyOnePress?.Invoke(this, null);
                }
                if (starterConfig.ThreeSecondPress)
                {
                    // If both press flags were set, the first write still saved ThreeSecondPress
                    // as true; this second write clears it.
                    starterConfig.ThreeSecondPress = false;
                    WriteDebugConfig(starterConfig);
                    OpenKeyThreePress?.Invoke(this, null);
                }

                #endregion
            }
        }

        private StarterConfig ReadDebugConfig()
        {
            try
            {
                var debugFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Configs\Debug.json");
                // A missing file is created empty. If the Configs folder itself is missing, Create
                // throws and the method returns null.
                if (!File.Exists(debugFilePath)) File.Create(debugFilePath).Close();
                var starterFileString = File.ReadAllText(debugFilePath);
                var starterConfig = JsonSerializerHelper.Deserialize<StarterConfig>(starterFileString);
                // When the text yields no object, a default config with every flag false is
                // written back so later reads find a complete document.
                if (starterConfig == null)
                {
                    starterConfig = new StarterConfig();
                    var bytes = JsonSerializerHelper.Serialize(starterConfig);
                    using (FileStream fs = File.Create(debugFilePath))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Flush(true);
                    }
                }
                return starterConfig;
            }
            catch (Exception) { }
            // Reached only when an exception was swallowed; callers treat null as no data for this
            // tick.
            return null;
        }

        /// <summary>
        /// File.Create truncates and rewrites the whole file, and any write error is silently
        /// ignored.
        /// </summary>
        private void WriteDebugConfig(StarterConfig starterConfig)
        {
            try
            {
                var debugFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Configs\Debug.json");                             
                var bytes = JsonSerializerHelper.Serialize(starterConfig);
                using (FileStream fs = File.Create(debugFilePath))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush(true);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 启动监听
        /// </summary>
        public void StartMonitor()
        {
            // The timer is created disabled, then Change fires the first callback at once and
            // repeats every 500 ms; a callback slower than that can overlap the next one.
            statusTimer = new Timer(ReadStatus, null, Timeout.Infinite, Timeout.Infinite);
            statusTimer.Change(0, 500);
        }

        /// <summary>
        /// 关闭监听
        /// </summary>
        public void StopMonitor()
        {
            if (statusTimer != null)
            {
                // Dispose stops future callbacks, but a callback already running still finishes.
                statusTimer.Dispose();
            }
        }

        /// <summary>
        /// Shape of Debug.json; a new instance has all three flags false.
        /// </summary>
        public class StarterConfig
        {
            /// <summary>
            /// 适配器是否在线
            /// </summary>
            public bool AdapterIsOnline { get; set; }

            /// <summary>
            /// 1秒按下
            /// </summary>
            public bool OneSecondPress { get; set; }

            /// <summary>
            /// 长按按下
            /// </summary>
            public bool ThreeSecondPress { get; set; }
        }
    }
}
