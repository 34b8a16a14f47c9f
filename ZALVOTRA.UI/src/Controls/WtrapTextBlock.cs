using System.Windows;
using System.Windows.Controls;

namespace ZALVOTRA.Controls
{
    /// <summary>
    /// A TextBlock that wraps its text by default.
    /// </summary>
    public class WtrapTextBlock : TextBlock
    {
        static WtrapTextBlock()
        {
            TextWrappingProperty.OverrideMetadata(typeof(WtrapTextBlock), new FrameworkPropertyMetadata(TextWrapping.Wrap));
        }
    }
}
