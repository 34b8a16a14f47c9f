namespace Selbera.Log.Fluent
{
    /// <summary>
    /// Short form of LogHelper for one-line messages.
    /// </summary>
    public static class Log
    {
        public static void Error(string message)
        {
            LogHelper.Error(message);
        }
    }
}
