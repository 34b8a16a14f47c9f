namespace PrinoTo.Framework
{
    /// <summary>
    /// 弹框图标; None shows the information icon.
    /// </summary>
    public enum MessageDialogIcon
    {
        None,
        Error,
        Information,
        Question,
        Warning,
        Succeed,
    }
}
