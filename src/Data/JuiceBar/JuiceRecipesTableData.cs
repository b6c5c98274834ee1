using System;
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.JuiceBar
{
	/// <summary>
	/// One row of the "juiceRecipes" table: a juice (its storable id and text id), the player
	/// level that opens it, how long it takes to make and to drink, what serving it pays, the
	/// drink exercises of the customer, and the fruits it is made of (up to two kinds).
	/// </summary>
	public class JuiceRecipesTableData
	{
		public StorableType id;

		public string loc_id;

		public int level;

		public TimeSpan make_time;

		public TimeSpan drink_time;

		public int reward_coins;

		public int reward_exp;

		/// <summary>
		/// The exercise (row of "_actions") of a customer drinking this juice.
		/// </summary>
		public int exercise_id;

		/// <summary>
		/// The exercise of a customer who has finished this juice.
		/// </summary>
		public int exercise_complete_id;

		public StorableType fruit_1;

		public int count_1;

		public StorableType fruit_2;

		public int count_2;

		/// <summary>
		/// The fruits and how many of each a juice takes; built by UpdateIngredients.
		/// </summary>
		public Dictionary<StorableType, int> ingredients { get; private set; } = new Dictionary<StorableType, int>();

		/// <summary>
		/// The fruits a juice takes, as a price.
		/// </summary>
		public Cost cost
		{
			get
			{
				var result = new Cost { type = Cost.CostType.ResourcesOnly };
				foreach (KeyValuePair<StorableType, int> ingredient in ingredients)
					result.AddResource(ingredient.Key, ingredient.Value);

				return result;
			}
		}

		/// <summary>
		/// Builds ingredients from the fruit columns; an empty or unknown fruit is left out.
		/// </summary>
		public void UpdateIngredients()
		{
			ingredients = new Dictionary<StorableType, int>();
			AddIngredient(fruit_1, count_1);
			AddIngredient(fruit_2, count_2);
		}

		private void AddIngredient(StorableType fruit, int count)
		{
			if (fruit == null || fruit.IsUnknown || count <= 0)
				return;

			int existing;
			ingredients.TryGetValue(fruit, out existing);
			ingredients[fruit] = existing + count;
		}
	}
}
