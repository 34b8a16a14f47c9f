namespace ZALVOTRA.Updater.UI;

/// <summary>
/// this is a windows style for mde
/// </summary>
public class MaterialDesignDialogHostWindow : ToolWindow
{
    public MaterialDesignDialogHostWindow()
        : base()
    {
    }

    /// <summary>
    /// Selects the window style by this resource key.
    /// </summary>
    protected override string WindowStyleResourcesKey => "MaterialDesignDialogHostWindow";
}
