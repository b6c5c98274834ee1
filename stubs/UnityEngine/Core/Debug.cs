// Stand-in for UnityEngine.Debug, LogType, StackTraceUtility and UnityException: messages go to the console
// (errors and exceptions to stderr) and are raised on Application.logMessageReceived.
using System;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines Assert = 1. It is absent here, so assert messages have no value of their
    /// own.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        /// <summary>
        /// The context argument is ignored here. Unity uses it to point the logged message at that
        /// object in the editor.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            string condition = exception.GetType().Name + ": " + exception.Message;
            Console.Error.WriteLine("[Exception] " + exception);
            Application.RaiseLog(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        private static string Format(string format, object[] args)
        {
            try
            {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                return format;
            }
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogType.Warning:
                    Console.Out.WriteLine("[Warning] " + text);
                    break;
                default:
                    Console.Error.WriteLine("[" + type + "] " + text);
                    break;
            }
            // Handlers of ordinary messages receive a null stack trace in this stub. Unity passes
            // the captured stack trace string.
            Application.RaiseLog(text, null, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }
    }
}
