// Namespaces the WPF parts import without using any type from them; each needs one declaration to exist.
namespace PrinoTo.FrameworkUI
{
    internal static class NamespaceDoc
    {
    }
}

namespace PrinoTo.Windows.CommonUtils
{
    internal static class NamespaceDoc
    {
    }
}

namespace Selbera.ExceptionISS
{
    internal static class NamespaceDoc
    {
    }
}

namespace PrinoTo.Wpf.Helpers
{
    internal static class NamespaceDoc
    {
    }
}
