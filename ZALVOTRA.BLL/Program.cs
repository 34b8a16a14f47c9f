using Obdalio.Business;
using Obdalio.Business.PressureModule;
using ZALVOTRA.BLL.Modules;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.NngManeger;

namespace ZALVOTRA.BLL
{
    /// <summary>
    /// 后台程序：压力模块上线/离线时应用大气压设置，登记请求处理，打开 NNG 端点，启动硬件消息与实时数据发布，然后应答请求。
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            ModuleManager.Instance.OnModuleStatusChanged += (sender, status) =>
            {
                if (sender is TelveriaPressureModule pm && status == ModuleStatus.Online)
                    NngMgr.PMOnlineSetATM(pm);
                else if (sender is TelveriaPressureModule pmOff && status == ModuleStatus.Offline)
                    NngMgr.PMOfflineSetATM(pmOff);
            };
            NngMgr.InitCommands();
            NngService.Entity.Start();
            NngMgr.InitHWNngMsg();
            NngMgr.PubSendLiveData();
            NngService.Entity.Run();
        }
    }
}
