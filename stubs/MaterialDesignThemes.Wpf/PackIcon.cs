// Stand-in for MaterialDesignThemes.Wpf.PackIcon (MaterialDesignThemes package, not served here):
// a Control carrying the icon Kind; only the kinds the XAML names.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Check,
        ChevronDown,
        Close,
        CloseCircle,
        Delete,
        Eraser,
        Keyboard,
        KeyboardSpace,
        Pencil,
    }

    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(default(PackIconKind)));
        public PackIconKind Kind { get => (PackIconKind)GetValue(KindProperty); set => SetValue(KindProperty, value); }
    }
}
