namespace GalraLio.MyGym.Data.BalanceData.CharactersBalance
{
	/// <summary>
	/// What an idle character does by itself; chances are per second, times in seconds.
	/// </summary>
	public class IdleSettingsBalance
	{
		public float idleInteractionChancePerSecond;

		public float idleGreetingEmoteChancePerSecond;

		public float idleWalkChancePerSecond;

		public float idleInteractionChanceInQueuePerSecond;

		public float timeIdleUnselectedInitial;

		public float timeIdleSelectedInitial;

		public float timeIdleUnselectedToDoSomething;

		public float timeIdleUnselectedToDoNextAction;

		public float idleInteractionMinTime;

		public float idleInteractionMaxTime;
	}
}
