using System;
using NLog;
using NLog.Config;

namespace Selbera.Log
{
    /// <summary>
    /// The programs' log, written through NLog. Without a configuration file NLog writes nothing.
    /// </summary>
    public static class LogHelper
    {
        private static Logger _logger = NLog.LogManager.GetLogger("Selbera");

        /// <summary>
        /// Loads the NLog configuration from the file (XML, NLog's format).
        /// </summary>
        public static void CreateConfigFileLogger(string configFile)
        {
            NLog.LogManager.Configuration = new XmlLoggingConfiguration(configFile);
            _logger = NLog.LogManager.GetLogger("Selbera");
        }

        public static void Trace(string message) { _logger.Trace(message); }
        public static void Debug(string message) { _logger.Debug(message); }
        public static void Info(string message) { _logger.Info(message); }
        public static void Warn(string message) { _logger.Warn(message); }
        public static void Error(string message) { _logger.Error(message); }
        public static void Error(Exception ex) { _logger.Error(ex, ex.Message); }
        public static void Fatal(string message) { _logger.Fatal(message); }
        public static void Fatal(Exception ex) { _logger.Fatal(ex, ex.Message); }

        /// <summary>
        /// Logs the exception with its stack trace at Error level.
        /// </summary>
        public static void Exception(Exception ex) { _logger.Error(ex, ex.Message); }
    }
}
