/*
 * Carries Stands and Measure float arrays for one module Id; nothing here requires them to be
 * non-null or equal in length.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // プレミアム温湿度モジュール/外部モジュールの複数の規格を追加します。渡すはfloat配列です。実際の値の配列を、Measureフィールドを通じて標準値にして渡す
    public class NngHTModuleWritePointList
    {
        public string Id { get; set; }
        public float[] Stands { get; set; }
        public float[] Measure { get; set; }
    }
}
