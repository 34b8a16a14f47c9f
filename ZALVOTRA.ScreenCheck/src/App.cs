using System.Windows;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck
{
    /// <summary>
    /// ZALVOTRA.ScreenCheck.exe, started by the backend (Mod_StartUpScreenCheck): it sets the backend's
    /// start event, then opens the test window each ScreenCheck topic asks for; ScreenCheckBack closes
    /// it. It runs until the backend ends it (Mod_ShutdownScreenCheck).
    /// </summary>
    public class App : Application
    {
        private readonly Sub _SystemSub = new Sub();

        [STAThread]
        public static void Main()
        {
            new App { ShutdownMode = ShutdownMode.OnExplicitShutdown }.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            NngFunction.Check(_SystemSub.SubDial(ConfigDefine.SystemSubTcpURI));
            foreach (var topic in new[] { Topic.ScreenCheckLight, Topic.ScreenCheckAudio, Topic.ScreenCheckDeadPixels, Topic.ScreenCheckTouch, Topic.ScreenCheckBack })
                NngFunction.Check(_SystemSub.Subscribe(topic.ToString()));
            Task.Run(SystemSubRecv);
            // 通知后台 ScreenCheck 已启动，后台不再重启本程序
            new EventWaitHandle(false, EventResetMode.AutoReset, "ZALVOTRA_SCREENCHECK_START").Set();
        }

        private void SystemSubRecv()
        {
            while (true)
            {
                NngPubSubCommMsg msg = null;
                if (_SystemSub.SubRecv(ref msg) == 0)
                    Dispatcher.Invoke(() => ShowTest(msg.GetTopic()));
            }
        }

        /// <summary>
        /// Ends the open test and opens the one the topic names (none for ScreenCheckBack). A test
        /// ends through its own close, which puts back what it changed (the light test's backlight).
        /// </summary>
        private void ShowTest(Topic topic)
        {
            foreach (Window window in Windows.Cast<Window>().ToList())
                ((TestViewModelBase)window.DataContext).CloseCommand.Execute(null);
            Window test = topic switch
            {
                Topic.ScreenCheckLight => new LightWindow(),
                Topic.ScreenCheckAudio => new AudioWindow(),
                Topic.ScreenCheckDeadPixels => new DeadPixelWindow(),
                Topic.ScreenCheckTouch => new TouchWindow(),
                _ => null
            };
            test?.Show();
        }
    }
}
