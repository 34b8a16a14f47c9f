namespace PrinoTo.Framework
{
    /// <summary>
    /// 预设按钮 of a MessageDialog; None adds no preset button (custom buttons only).
    /// </summary>
    public enum MessageDialogButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        None,
    }
}
