using System.Collections.Generic;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// The persons of the gym: creating each kind, turning a visitor into another kind, finding
	/// and removing them, and the character the player has selected.
	/// </summary>
	public interface IPersonManager
	{
		PersonsCollection persons { get; }

		/// <summary>
		/// PersonData.InvalidId when nobody is selected.
		/// </summary>
		int selectedCharacterId { get; }

		/// <summary>
		/// Row of the sport club capacity table ("SportListCapacity") the club has reached.
		/// </summary>
		int sportsmenCapacityLevel { get; set; }

		ISkipSettings ExerciseSkipSettings { get; }

		/// <summary>
		/// The exercise skip settings without the free skip of the last seconds.
		/// </summary>
		ISkipSettings ExerciseSkipSettingsNoFree { get; }

		/// <summary>
		/// What skipping all the exercises of the visitors' quests costs.
		/// </summary>
		ISkipSettings SkipAllSkipSettings { get; }

		Person GetPerson(int id);

		PersonVisitor CreateVisitor(RoomType roomName, Person.EntranceMode entranceMode, string spawnZoneName = null, List<VisitorQuestObjectiveData> predefined = null);

		PersonJuicer CreateJuicer(RoomType roomName, Person.EntranceMode entranceMode);

		PersonPasserby CreatePasserby(RoomType roomName, Person.EntranceMode entranceMode, string spawnZoneName);

		/// <summary>
		/// A newly hired trainer, with the looks and the name of his hire number.
		/// </summary>
		PersonTrainer CreateTrainer(RoomType roomName, Person.EntranceMode entranceMode);

		PersonSportsman CreateSportsman(RoomType roomName, Person.EntranceMode entranceMode, SportsmanType sportsmanType, PersonAppearance.Gender gender, string name = null, string spawnZoneName = null);

		PersonSportsman CreateSportsman(RoomType roomName, Person.EntranceMode entranceMode, SportsmanType sportsmanType, PersonAppearance appearance, string name = null, string spawnZoneName = null);

		PersonSportsman BecameSportsman(PersonVisitor visitor, SportsmanType sportsmanType, RoomType roomName, Person.EntranceMode entranceMode);

		PersonJuicer BecameJuicer(PersonVisitor visitor, RoomType roomName, Person.EntranceMode entranceMode);

		/// <summary>
		/// The visitor stays where he is and trains under a trainer from now on.
		/// </summary>
		PersonTrainerClient BecameTrainerClient(PersonVisitor visitor);

		IEnumerable<PersonSportsman> GetSportsmen();

		/// <summary>
		/// Sportsmen of the type (any type when null) in the room (any room when null) in one of
		/// the states (any state when none is given).
		/// </summary>
		int GetSportsmanCount(SportsmanType? sportsmanType, string roomName, params PersonState[] states);

		/// <summary>
		/// The first sportsman of the type (any when null) in the room (any room when Unused) in
		/// one of the states (any when none is given), or null.
		/// </summary>
		PersonSportsman GetSportsman(SportsmanType? sportsmanType, RoomType roomName, params PersonState[] states);

		/// <summary>
		/// Sends up to count sportsmen of the type who are free to go out of the club; returns how
		/// many went.
		/// </summary>
		int RemoveSportsmen(SportsmanType sportsmanType, int count);

		/// <summary>
		/// The person is removed from the game (at the end of the frame).
		/// </summary>
		void KillCharacterRequest(int id);

		bool SelectCharacterRequest(int id);

		void DeselectCharacterIfSelectedRequest(int id);

		void SetCharactersSelectionMode(bool allowSelection);

		string GenerateRandomName(PersonAppearance.Gender gender, bool withLastName);

		/// <summary>
		/// The looks of the trainer hired as number trainerIdx (0 first); the same for an index
		/// every time.
		/// </summary>
		PersonAppearance GetTrainerAppearance(int trainerIdx);
	}
}
