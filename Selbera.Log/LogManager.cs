using NLog.Config;

namespace Selbera.Log
{
    /// <summary>
    /// The logging configuration behind LogHelper (NLog's): rules, targets and variables.
    /// </summary>
    public static class LogManager
    {
        public static LoggingConfiguration Configuration
        {
            get { return NLog.LogManager.Configuration; }
            set { NLog.LogManager.Configuration = value; }
        }

        /// <summary>
        /// Applies changed rules to the loggers already created.
        /// </summary>
        public static void ReconfigExistingLoggers()
        {
            NLog.LogManager.ReconfigExistingLoggers();
        }
    }
}
