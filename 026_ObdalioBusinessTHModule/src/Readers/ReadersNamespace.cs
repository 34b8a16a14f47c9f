namespace Obdalio.Business.THModule.Readers
{
    // HTModuleCommands imports this namespace; the probe needs no reader of its own.
    internal static class ReadersNamespace
    {
    }
}
