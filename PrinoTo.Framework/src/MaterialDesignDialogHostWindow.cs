/*
 * A window type that only supplies the resource key naming the style it should load.
 */
using PrinoTo.MaterialDesignThemesBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrinoTo.Framework
{
    public class MaterialDesignDialogHostWindow : ToolWindow
    {

        protected override string WindowStyleResourcesKey { get { return "MaterialDesignDialogHostWindow"; } }
    }
}
