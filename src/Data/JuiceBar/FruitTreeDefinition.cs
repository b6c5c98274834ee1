using System;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.JuiceBar
{
	/// <summary>
	/// One row of the "fruitTrees" table: a fruit tree of the juice bar (its name is its key in
	/// the save), the fruit it grows, the player level and price (price_type Coins or Bucks) that
	/// unlock it, how many fruits it holds and the time one fruit takes to grow.
	/// </summary>
	public class FruitTreeDefinition
	{
		public string name;

		public StorableType type;

		public int unlockLevel;

		public string price_type;

		public int price;

		public int maxFruits;

		/// <summary>
		/// Time to grow one fruit.
		/// </summary>
		public TimeSpan regenTime;

		/// <summary>
		/// What unlocking the tree costs.
		/// </summary>
		public Cost Cost
		{
			get { return new Cost(price_type, price); }
		}
	}
}
