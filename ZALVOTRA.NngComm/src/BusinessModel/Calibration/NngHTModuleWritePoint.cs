/*
 * Carries a module Id and one RefValue/RealValue float pair, with no validation or logic.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // プレミアム温湿度モジュール/外部モジュールの規格を追加する
    public class NngHTModuleWritePoint
    {
        public string Id { get; set; }
        public float RefValue { get; set; }
        public float RealValue { get; set; }
    }
}
