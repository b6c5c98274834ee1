/*
 * Holds the reward modifiers for one quest logic type; each AddModifier call appends one, and
 * CreateListFor returns a fresh array copy of the current list for the given quest data.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Logic.Quests.Base;

namespace GalraLio.MyGym.Logic.Quests.Visitor
{
	public class RewardModifiersFactory<TQuestLogic> where TQuestLogic : IBaseQuestLogicTime
	{
		private readonly List<IQuestRewardModifier<TQuestLogic>> list = new List<IQuestRewardModifier<TQuestLogic>>();

		public IQuestRewardModifier<TQuestLogic>[] CreateListFor(BaseQuestData questData)
		{
			return list.ToArray();
		}

		public void AddModifier(IQuestRewardModifier<TQuestLogic> modifier)
		{
			list.Add(modifier);
		}
	}
}
