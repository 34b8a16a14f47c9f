/*
 * Carries a single settable Id string and has no other members or logic.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // プレミアム温湿度モジュール/外部モジュールの校正に必要なパラメータははこちらで定義する
    public class NngHTModuleCalibration
    {
        public string Id { get; set; }
    }
}
