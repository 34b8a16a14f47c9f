namespace PrinoTo.Framework
{
    /// <summary>
    /// 预设按钮 of a MessageDialog; None and Three_Button add no preset button (custom buttons
    /// only). Ok is the same member as OK.
    /// </summary>
    public enum MessageDialogButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
        None,
        Three_Button,
        Ok = OK,
    }
}
