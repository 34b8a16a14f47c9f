/*
 * Pairs a module Id with an int Index; Index is not range-checked here.
 */
namespace ZALVOTRA.NngComm.BusinessModel.Calibration
{
    // プレミアム温湿度モジュール/外部モジュールの点を削除します。点を削除するには、インデックスを指定する必要があります。
    public class NngHTModuleDeleteCalPoint
    {
        public string Id { get; set; }
        public int Index { get; set; }
    }
}
