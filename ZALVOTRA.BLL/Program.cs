/*
 * Starts the backend's message service and wires module events into it. Request handlers are
 * registered before the endpoint starts, and publishing begins only after it is open. Run then
 * holds Main until the exit watcher's Stop callback ends it.
 */
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.OS;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.NngManeger;

namespace ZALVOTRA.BLL
{
    /// <summary>
    /// 后台程序：压力模块上线/离线时应用大气压设置，模块提示音交给 SoundManager，登记请求处理，打开 NNG 端点，
    /// 启动硬件消息与实时数据发布，然后应答请求，直到启动器通知 "bll" 退出（关闭端点，Main 返回）。
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            ModuleManager.Instance.OnModuleStatusChanged += (sender, status) =>
            {
                // Only pressure modules react; other module types, and any status besides Online
                // or Offline, are ignored.
                if (sender is TelveriaPressureModule pm && status == ModuleStatus.Online)
                    NngMgr.PMOnlineSetATM(pm);
                else if (sender is TelveriaPressureModule pmOff && status == ModuleStatus.Offline)
                    NngMgr.PMOfflineSetATM(pmOff);
            };
            BaseModule.Sounds = new ModuleSounds();
            BaseModule.Sounds.Played += PlaySound;
            NngMgr.InitCommands();
            NngService.Entity.Start();
            NngMgr.InitHWNngMsg();
            NngMgr.PubSendLiveData();
            new ApplicationExitWatcher("BLL").Start(NngService.Entity.Stop);
            // Blocks here serving requests; Main returns once Stop is called.
            NngService.Entity.Run();
        }

        /// <summary>
        /// 模块的提示音：超量程报警与其余提示（上线、离线、稳定）交给 SoundManager，各按其开关发声。
        /// </summary>
        private static void PlaySound(string name)
        {
            // The stabilised-stop name plays nothing; every other name, including any unknown one,
            // falls through to the generic prompt.
            if (name == nameof(ModuleSounds.StartOverRangeAlarmFunc))
                SoundManager.StartOverRangeAlarm();
            else if (name == nameof(ModuleSounds.StopOverRangeAlarmFunc))
                SoundManager.StopOverRangeAlarm();
            else if (name != nameof(ModuleSounds.StopMeasurementStabledPromptFunc))
                SoundManager.PlayPrompt();
        }
    }
}
