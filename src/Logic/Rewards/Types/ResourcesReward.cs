/*
 * A reward that passes its storable type, amount, optional money info and force flag straight to
 * the injected player profile's AddResource.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Rewards.Types
{
	public class ResourcesReward : Reward
	{
		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }

		/// <summary>
		/// Unlike the info and force fields, which are fixed at construction, Resource can be
		/// changed later.
		/// </summary>
		public StorableType Resource { get; set; }

		private readonly MoneyInfo info;
		private readonly bool force;

		public ResourcesReward(StorableType type, int amount, MoneyInfo info = null, bool force = false) : base(amount)
		{
			Resource = type;
			this.info = info;
			this.force = force;
		}

		protected override void GiveInternal()
		{
			PlayerProfile.AddResource(Resource, Amount, info, force);
		}

		public override RewardType Type
		{
			get { return RewardType.Resources; }
		}
	}
}
