namespace PrinoTo.Framework.AppServices.Helper
{
    // The IPC services import this namespace without using a type from it; it needs one declaration to exist.
    internal static class NamespaceDoc
    {
    }
}
