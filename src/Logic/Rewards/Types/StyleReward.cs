/*
 * A reward whose giving only dispatches the injected StyleUpdated signal, with no arguments.
 */
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic.Rewards.Types
{
	public class StyleReward : Reward
	{
		[Inject] public StyleUpdated StyleUpdated { get; set; }

		public StyleReward(int amount) : base(amount)
		{
		}

		protected override void GiveInternal()
		{
			StyleUpdated.Dispatch();
		}

		public override RewardType Type
		{
			get { return RewardType.Style; }
		}
	}
}
