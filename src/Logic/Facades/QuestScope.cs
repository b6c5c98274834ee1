/*
 * Keeps an ordered list of quest logic objects that callers add to, remove from, clear, and read
 * by position or as a whole.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Logic.Quests.Base;

namespace GalraLio.MyGym.Logic.Facades
{
    public class QuestScope<TQuestLogic, TQuestData> where TQuestLogic : BaseQuestLogic<TQuestLogic, TQuestData> where TQuestData : BaseQuestData
	{
		protected List<TQuestLogic> quests { get; }

		public QuestScope()
		{
			quests = new List<TQuestLogic>();
		}

		public void AddQuest(TQuestLogic quest)
		{
			quests.Add(quest);
		}

		public void RemoveQuest(TQuestLogic quest)
		{
			quests.Remove(quest);
		}

		public void Clear()
		{
			quests.Clear();
		}

		public TQuestLogic GetQuest(int index)
		{
			// An index of -1, or 3 with three quests, yields null instead of an exception.
			if (index < 0 || index >= quests.Count)
			{
				return null;
			}

			return quests[index];
		}

		public List<TQuestLogic> GetQuestList()
		{
			// Hands out the live list itself, so callers' edits change this scope.
			return quests;
		}
	}
}
