/*
 * Installs a UnityLogger as the project's Debug logger when startup runs, then logs that logging
 * is ready. The nested logger beside it passes each message to the base logger and also to
 * Crashlytics. Those copies carry a level word prefix and have the saved client id masked.
 */
using Fabric.Crashlytics;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Logging;
using GalraLio.MyGym.Logic.Core.Saves;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitLoggingCommand : Command
    {
        [Inject]
        public LocallySavedData LocallySavedData { get; set; }

        public override void Execute()
        {
            Debug.Logger = new UnityLogger();
            Debug.Log("Logging set up.");
        }

        /// <summary>
        /// Keeps the LocallySavedData given at construction and reads its ClientId on every
        /// message, so a client id set later is masked too.
        /// </summary>
        private class UnityLoggerWithFabric : UnityLogger
        {
            public UnityLoggerWithFabric(LocallySavedData lsd)
            {
                this.lsd = lsd;
            }
		
            private LocallySavedData lsd { get; set; }

            public override void Log(object message)
            {
                base.Log(message);
                Crashlytics.Log("Info: " + RemoveSecrets(message));
            }

            /// <summary>
            /// The formatted text, not the raw format string, is masked and sent to Crashlytics.
            /// </summary>
            public override void LogFormat(string format, object[] args)
            {
                base.LogFormat(format, args);
                Crashlytics.Log("Info: " + RemoveSecrets(string.Format(format, args)));
            }

            public override void LogWarningFormat(string format, object[] args)
            {
                base.LogWarningFormat(format, args);
                Crashlytics.Log("Warn: " + RemoveSecrets(string.Format(format, args)));
            }

            public override void LogWarning(object message)
            {
                base.LogWarning(message);
                Crashlytics.Log("Warn: " + RemoveSecrets(message));
            }
		
            public override void LogError(object message)
            {
                base.LogError(message);
                Crashlytics.Log("Error: " + RemoveSecrets(message));
            }

            public override void LogErrorFormat(string format, object[] args)
            {
                base.LogErrorFormat(format, args);
                Crashlytics.Log("Warn: " + RemoveSecrets(string.Format(format, args)));
            }

            /// <summary>
            /// Returns null for a null message. Otherwise every occurrence of the client id becomes
            /// seven asterisks, e.g. 'id abc ok' with ClientId 'abc' gives 'id ******* ok'. A
            /// missing lsd or client id leaves the text unchanged.
            /// </summary>
            private string RemoveSecrets(object message)
            {
                if (message == null)
                    return null;
                string s = message.ToString();
                if (lsd?.ClientId != null)
                {
                    return s.Replace(lsd.ClientId, "*******");
                }
                return s;
            }
        }
    }
}
