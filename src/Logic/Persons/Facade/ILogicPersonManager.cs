using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Presentation.Facades.Interfaces;

namespace GalraLio.MyGym.Logic.Persons.Facade
{
	/// <summary>
	/// The person manager as the HUD and its presenter use it: skipping all visitors' quests,
	/// kicking, claiming, and the state changes of the characters by id.
	/// </summary>
	public interface ILogicPersonManager : IPersonManager, ILogic<ILogicPersonManager, IPresentationPersonManager>
	{
		/// <summary>
		/// What skipping the quests of every visitor who can skip costs; null when nobody can.
		/// </summary>
		Cost SkipCostForAllVisitors { get; }

		bool SkipAll();

		bool KickRequest(int id);

		bool ClaimQuestRequest(int id);

		bool ClaimQuestRequest(Person person);

		/// <summary>
		/// A character (by id) went from one state to another.
		/// </summary>
		event Action<int, PersonState, PersonState> CharacterStateChangedEvent;
	}
}
