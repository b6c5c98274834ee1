namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "TrainersUnlocks" table, one row per trainer slot in hire order: the player
	/// level that opens the slot and the hire price (price_type Coins or Bucks).
	/// </summary>
	public class TrainerUnlock
	{
		public int level;

		public string price_type;

		public int hirePrice;
	}
}
