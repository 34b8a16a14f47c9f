/*
 * Holds one shared instance for each NLog level, Trace through Off, and each instance keeps the
 * NLog level it was built from. Converting to NLog returns that stored level. Converting from NLog
 * matches the ordinal against AllLevels, so the result is always one of the seven static
 * instances.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Log
{
    /// <summary>
    /// A log level (Trace 0 … Fatal 5, Off 6), as NLog orders them; it converts to and from
    /// NLog's, which LogManager.Configuration uses.
    /// </summary>
    public sealed class LogLevel
    {
        internal NLog.LogLevel Level { get; }

        private LogLevel(NLog.LogLevel level)
        {
            Level = level;
        }

        public static readonly LogLevel Trace = new LogLevel(NLog.LogLevel.Trace);
        public static readonly LogLevel Debug = new LogLevel(NLog.LogLevel.Debug);
        public static readonly LogLevel Info = new LogLevel(NLog.LogLevel.Info);
        public static readonly LogLevel Warn = new LogLevel(NLog.LogLevel.Warn);
        public static readonly LogLevel Error = new LogLevel(NLog.LogLevel.Error);
        public static readonly LogLevel Fatal = new LogLevel(NLog.LogLevel.Fatal);
        public static readonly LogLevel Off = new LogLevel(NLog.LogLevel.Off);

        /// <summary>
        /// Lists the levels in ordinal order, and From searches this list.
        /// </summary>
        public static IEnumerable<LogLevel> AllLevels { get; } = new[] { Trace, Debug, Info, Warn, Error, Fatal, Off };

        public int Ordinal => Level.Ordinal;
        public string Name => Level.Name;

        /// <summary>
        /// An ordinal with no match makes First throw InvalidOperationException.
        /// </summary>
        internal static LogLevel From(NLog.LogLevel level)
        {
            return AllLevels.First(l => l.Ordinal == level.Ordinal);
        }

        public static implicit operator NLog.LogLevel(LogLevel level) => level?.Level;

        /// <summary>
        /// Null stays null in both directions, so only a non-null level reaches From.
        /// </summary>
        public static implicit operator LogLevel(NLog.LogLevel level) => level == null ? null : From(level);

        public override string ToString()
        {
            return Name;
        }
    }
}
