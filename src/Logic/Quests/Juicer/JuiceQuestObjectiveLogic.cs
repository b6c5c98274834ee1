/*
 * Represents one juice order objective: it finds the juice's recipe once at construction, then
 * derives coin and experience rewards, drink time and exercise ids from it, with rewards and drink
 * time scaled by the ordered amount.
 */
using System.Linq;
using Newtonsoft.Json;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.Juicer
{
	[JsonObject(MemberSerialization.Fields)]
	public class JuiceQuestObjectiveLogic : BaseQuestObjectiveLogic<JuiceQuestObjectiveData>
	{
		/// <summary>
		/// For example, reward_coins 5 with amount 3 gives 15 coins.
		/// </summary>
		public override int CoinsReward => recipe.reward_coins * data.amount;
		public override int ExperienceReward => recipe.reward_exp * data.amount;
		public StorableType Juice => data.juiceId;
		public int Amount => data.amount;
		public float DrinkSeconds => GetDrinkSeconds();
		public int ExerciseId => GetExerciseId();
        public int ExerciseCompleteId => GetExerciseCompleteId();
        private JuiceRecipesTableData recipe;

		public JuiceQuestObjectiveLogic(JuiceQuestObjectiveData data) : base(data)
		{
			// First throws when no recipe has this juiceId, so constructing an objective for an
			// unknown juice fails.
			recipe = DataTables.instance.juiceRecipes.First(obj => obj.id == data.juiceId);
			// Sets the goal on the passed data object itself, so a single iteration completes the
			// objective.
			data.iterationsGoal = 1;
		}

		private float GetDrinkSeconds()
		{
			if (recipe != null)
			{
				// A 30-second drink_time with amount 2 gives 60 seconds.
				return (float)recipe.drink_time.TotalSeconds * Amount;
			}
			else
			{
                Debug.LogError($"JuiceQuestObjectiveLogic recipe is null");
				return 1f;
			}
		}

		private int GetExerciseId()
		{
			if (recipe != null)
			{
				return recipe.exercise_id;
			}
			else
			{
                Debug.LogError($"JuiceQuestObjectiveLogic recipe is null");
				return 0;
			}
		}

        private int GetExerciseCompleteId()
        {
            if (recipe != null)
            {
                return recipe.exercise_complete_id;
            }
            else
            {
                Debug.LogError($"JuiceQuestObjectiveLogic recipe is null");
                return 0;
            }
        }
    }
}
