/*
 * Gathers the per-feature balance sections under one root object, with no logic of its own; each
 * section is a class of public fields, and several share SkipSettingsBalance for their skip rules.
 */
using GalraLio.MyGym.Data.BalanceData.CharactersBalance;
using GalraLio.MyGym.Data.BalanceData.QuestsBalance;

namespace GalraLio.MyGym.Data.BalanceData
{
	/// <summary>
	/// The game balance, read from the "_balance" JSON config, one section per feature.
	/// </summary>
	public class BalanceData
	{
		/// <summary>
		/// Also carries the upgrade reward multipliers, indexed by upgrade level.
		/// </summary>
		public EquipmentBalance Equipment;

		public TutorialBalance Tutorial;

		public SocialBalance Social;

		public ConstantsBalance Constants;

		public CostsBalance Costs;

		public StorageBalance Storage;

		public GameCoreBalance GameCore;

		public JuiceBarBalance JuiceBar;

		public NotificationsBalance Notifications;

		public CharacterBalance Characters;

		public QuestBalance Quests;

		public RoomsBalance Rooms;

		public AgencyBalance Agency;

		public AdvertisementBalance Advertisement;

		public ShopBalance Shop;
	}
}
