/*
 * Sends every log call through one logger that can be replaced, so assigning Logger redirects all
 * messages; each method passes its arguments on unchanged.
 */
using System;
using GalraLio.MyGym.Core.Logging;

namespace GalraLio
{
    /// <summary>
    /// The game's log entry point: every message goes through the current Logger
    /// (InitLoggingCommand installs one at start-up).
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Read on every call, so a logger assigned later takes effect for all following messages,
        /// and the default UnityLogger covers messages logged before that.
        /// </summary>
        public static UnityLogger Logger { get; set; } = new UnityLogger();

        public static void Log(object message) => Logger.Log(message);

        /// <summary>
        /// The format and its arguments are passed on separately, so the logger does the
        /// formatting.
        /// </summary>
        public static void LogFormat(string format, params object[] args) => Logger.LogFormat(format, args);

        public static void LogWarning(object message) => Logger.LogWarning(message);

        public static void LogWarningFormat(string format, params object[] args) => Logger.LogWarningFormat(format, args);

        public static void LogError(object message) => Logger.LogError(message);

        public static void LogErrorFormat(string format, params object[] args) => Logger.LogErrorFormat(format, args);

        public static void LogException(Exception exception) => Logger.LogException(exception);
    }
}
