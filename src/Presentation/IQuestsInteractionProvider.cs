using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.Visitor;

namespace GalraLio.MyGym.Presentation
{
	/// <summary>
	/// The quests of characters for the views (PresentationQuests): a visitor's quest or a juice
	/// bar client's order, by character id; null when the character has none.
	/// </summary>
	public interface IQuestsInteractionProvider
	{
		VisitorQuestLogic GetVisitorQuest(int characterId);

		JuiceQuestLogic GetJuiceQuest(int characterId);
	}
}
