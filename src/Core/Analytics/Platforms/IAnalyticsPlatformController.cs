/*
 * Declares one event per kind of analytics call (customer id, business, progression, game events
 * with and without typed parameters, money spent and added, tutorial steps), which a platform
 * subscribes to in order to forward them, plus LogEvent for a log line.
 */
namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    /// <summary>
    /// What an analytics platform sees of the manager: the events to forward, and a log line.
    /// </summary>
    public interface IAnalyticsPlatformController
    {
        event SetCustomerId onSetCustomerId;
        event BusinessEvent onBusinessEvent;
        event ProgressionEvent onProgressionEvent;
        event GameEvent onGameEvent;
        /// <summary>
        /// These four carry a single parameter of the named type; the multi-parameter event below
        /// covers the rest.
        /// </summary>
        event GameEvent<double> onDoubleParameterGameEvent;
        event GameEvent<int> onIntParameterGameEvent;
        event GameEvent<long> onLongParameterGameEvent;
        event GameEvent<string> onStringParameterGameEvent;
        event MultiParameterGameEvent onMultiParameterGameEvent;
        event SpendMoneyEvent onSpendMoneyEvent;
        event AddMoneyEvent onAddMoneyEvent;
        event TutorialStepEvent onTutorialStepEvent;
        event TutorialStartEvent onTutorialStartEvent;
        event TutorialFinishEvent onTutorialFinishEvent;

        /// <summary>
        /// Takes an event type, a colour and the text to write.
        /// </summary>
        void LogEvent(string eventType, string color, string text);
    }
}
