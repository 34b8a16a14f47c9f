namespace PrinoTo.Models
{
    /// <summary>
    /// 虚拟机型， 用于界面展示
    /// </summary>
    public class XKeyboardMemoryDataVM : XKeyboardMemoryData
    {
    }
}
