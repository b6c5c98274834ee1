/*
 * An abstract reward with a fixed amount. Give runs the subclass's GiveInternal first and only
 * then requests a save on the same frame.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;

namespace GalraLio.MyGym.Logic.Rewards
{
	public abstract class Reward
	{
		[Inject] public SaveRequested SaveRequested { get; set; }
		[Inject] public IAnalytics Analytics { get; set; }
		public int Amount { get; private set; }

		protected Reward(int amount)
		{
			Amount = amount;
		}

		public void Give()
		{
			GiveInternal();
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public abstract RewardType Type { get; }

		protected abstract void GiveInternal();
	}
}
