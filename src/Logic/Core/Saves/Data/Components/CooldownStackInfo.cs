namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	/// <summary>
	/// Per-item stack state of the sport shop cooldowns (SportShopSaveModel.stackInfosData). No
	/// logic reads or writes its content yet.
	/// </summary>
	public class CooldownStackInfo
	{
	}
}
