/*
 * Carries a module Id and a float array of points; null or empty arrays are not rejected here.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // プレミアム温湿度モジュール/外部モジュールのすべての校正規格ポイントを保存します。渡すはfloat配列です。実際の値の配列を規格として渡す
    public class NngHTModuleSaveAllCalInfo
    {
        public string Id { get; set; }
        public float[] StandPoints { get; set; }
    }
}
