using Nng;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 关于: the product information and the modules with their serial numbers, versions and ranges,
    /// as the service reports them.
    /// </summary>
    public class AboutViewModel : WindowViewModelBase
    {
        public NngProductAbout ProductInfo { get; }

        public AboutViewModel()
        {
            ProductInfo = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo).GetNngModel<NngProductAbout>() ?? new NngProductAbout();
        }
    }
}
