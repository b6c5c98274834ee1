/*
 * Passes each log level straight to the matching UnityEngine.Debug call. Every method is virtual,
 * so a subclass can add outputs or change one level without touching the others.
 */
using System;

namespace GalraLio.MyGym.Core.Logging
{
    /// <summary>
    /// Writes the game's log messages to Unity's console; subclasses add other outputs.
    /// </summary>
    public class UnityLogger
    {
        public virtual void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public virtual void LogFormat(string format, object[] args)
        {
            // The args array goes to Debug.LogFormat as its params array, to fill the format's
            // placeholders.
            UnityEngine.Debug.LogFormat(format, args);
        }

        public virtual void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public virtual void LogWarningFormat(string format, object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        public virtual void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public virtual void LogErrorFormat(string format, object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        public virtual void LogException(Exception exception)
        {
            // Unity logs the exception as an error, with its stack trace.
            UnityEngine.Debug.LogException(exception);
        }
    }
}
