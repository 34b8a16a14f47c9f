using ZALVOTRA.BLL.Nng;
using ZALVOTRA.BLL.NngManeger;

namespace ZALVOTRA.BLL
{
    /// <summary>
    /// 后台程序：登记请求处理，打开 NNG 端点，启动硬件消息与实时数据发布，然后应答请求。
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            NngMgr.InitCommands();
            NngService.Entity.Start();
            NngMgr.InitHWNngMsg();
            NngMgr.PubSendLiveData();
            NngService.Entity.Run();
        }
    }
}
