using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Analytics
{
    /// <summary>
    /// The game's single analytics entry point; AnalyticsManager forwards each call to the
    /// analytics platforms subscribed to it.
    /// </summary>
    public interface IAnalytics
    {
        Task<bool> InitAsync();

        void SetCurrentLevel(int level);
        void SetInAppsCount(int count);

        void BusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType, string receiptInApp,
            string transactionId);

        void ProgressionEvent(int newLevel);

        void GameEvent(string eventName);
        void GameEvent(string eventName, string paramName, double value);
        void GameEvent(string eventName, string paramName, int value);
        void GameEvent(string eventName, string paramName, long value);
        void GameEvent(string eventName, string paramName, string value);
        void GameEvent(string eventName, params GameEventParam[] parameters);

        /// <summary>
        /// Sent only while the player is in the early levels of the main game.
        /// </summary>
        void DetailedGameEvent(string eventName, string paramName, string value);
        void DetailedGameEvent(string eventName, params GameEventParam[] parameters);

        void SpendMoneyEvent(string currency, int amount, MoneyInfo info);
        void AddMoneyEvent(string currency, int amount, MoneyInfo info, bool isInApp);

        void TutorialStepEvent(int step);
        void TutorialStartEvent();
        void TutorialFinishEvent();
    }
}
