namespace GalraLio.MyGym.Core.Analytics
{
	// The events the analytics manager raises for its platforms (see also MoneyEvents.cs).

	public delegate void SetCurrentLevel(int level);

	public delegate void SetCustomerId(string id);

	public delegate void SetInAppsCount(int count);

	public delegate void BusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType,
		string receiptInApp, string transactionId);

	public delegate void ProgressionEvent(int newLevel);

	public delegate void GameEvent(string eventName);

	/// <summary>
	/// A game event with one named parameter.
	/// </summary>
	public delegate void GameEvent<T>(string eventName, string paramName, T value);

	public delegate void MultiParameterGameEvent(string eventName, GameEventParam[] parameters);

	public delegate void TutorialStepEvent(int step);

	public delegate void TutorialStartEvent();

	public delegate void TutorialFinishEvent();
}
