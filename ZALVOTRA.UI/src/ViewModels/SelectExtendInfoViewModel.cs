using Nng;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 扩展信息: which extra readings a channel card shows. Items start checked as the card shows
    /// them; Save sends the choice to the module (SetExtendInfo) and closes with the result.
    /// </summary>
    public class SelectExtendInfoViewModel : WindowViewModelBase
    {
        public class ExtendInfoItem : SimpleViewModel
        {
            public ExtendInfoType Type { get; set; }

            private bool _isChecked;
            public bool IsChecked
            {
                get { return _isChecked; }
                set { SetPropertyValue(ref _isChecked, value); }
            }
        }

        private readonly ModuleInfo _module;

        public List<ExtendInfoItem> Items { get; }

        public SelectExtendInfoViewModel(ModuleInfo module)
        {
            _module = module;
            var types = module.MeasureType == ModuleType.Pressure
                ? new[] { ExtendInfoType.Max, ExtendInfoType.Min, ExtendInfoType.Avg, ExtendInfoType.ChangeRate, ExtendInfoType.Tare }
                : new[] { ExtendInfoType.Max, ExtendInfoType.Min, ExtendInfoType.Avg, ExtendInfoType.ChangeRate, ExtendInfoType.Temperature, ExtendInfoType.Humidity };
            var shown = module.ExtendInfoList?.Select(o => o.Tag).ToList() ?? new List<string>();
            Items = types.Select(t => new ExtendInfoItem { Type = t, IsChecked = shown.Contains(TagOf(t, module.MeasureType)) }).ToList();
        }

        /// <summary>
        /// The Tag the main screen gives an item of this type.
        /// </summary>
        private static string TagOf(ExtendInfoType type, ModuleType measureType)
        {
            switch (type)
            {
                case ExtendInfoType.Max: return "Max";
                case ExtendInfoType.Min: return "Min";
                case ExtendInfoType.Avg: return "Avg";
                case ExtendInfoType.Tare: return "Peel";
                case ExtendInfoType.ChangeRate:
                    return measureType == ModuleType.Temperature ? "TemperatureChangeRate" : measureType == ModuleType.Humidity ? "HumidityChangeRate" : "PressureChangeRate";
                default: return type.ToString();
            }
        }

        public override void Save()
        {
            var para = new NngSetUpParameters();
            para.Parameters.Add("Id", _module.Id);
            foreach (var item in Items)
            {
                // The service reads each ExtendInfoType name as a key; every name of the value is sent.
                foreach (var name in Enum.GetNames(typeof(ExtendInfoType)).Where(n => Enum.Parse(typeof(ExtendInfoType), n).Equals(item.Type)))
                {
                    para.Parameters[name] = item.IsChecked.ToString();
                }
            }
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.SetExtendInfo, para).GetNngModel<NngReplyMsg>();
            RaiseCloseRequest(reply != null && reply.IsOK);
        }
    }
}
