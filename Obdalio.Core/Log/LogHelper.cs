using NLog;
using NLog.Config;

namespace Obdalio.Log
{
    /// <summary>
    /// Program log over NLog. Until CreateConfigFileLogger loads a configuration, NLog's own default
    /// (nothing written) applies.
    /// </summary>
    public static class LogHelper
    {
        public static Logger Logger { get; private set; } = LogManager.GetLogger("Obdalio");

        /// <summary>
        /// Loads an NLog XML configuration file; a missing file leaves logging as it was.
        /// </summary>
        public static void CreateConfigFileLogger(string configFilePath)
        {
            if (!File.Exists(configFilePath))
                return;
            LogManager.Configuration = new XmlLoggingConfiguration(configFilePath);
            Logger = LogManager.GetLogger("Obdalio");
        }

        public static void Trace(object message) => Logger.Trace(message?.ToString());
        public static void Debug(object message) => Logger.Debug(message?.ToString());
        public static void Info(object message) => Logger.Info(message?.ToString());
        public static void Info(string title, string message) => Logger.Info(title + " " + message);
        public static void Warn(object message) => Logger.Warn(message?.ToString());
        public static void Error(object message) => Logger.Error(message?.ToString());
        public static void Fatal(object message) => Logger.Fatal(message?.ToString());
        public static void Exception(Exception ex) => Logger.Error(ex, ex?.Message);
    }
}
