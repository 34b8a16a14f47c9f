namespace Obdalio.Communication
{
    /// <summary>
    /// PSICommonCommand imports this namespace but uses nothing from it; this keeps the import valid.
    /// </summary>
    internal static class CommunicationNamespace
    {
    }
}
