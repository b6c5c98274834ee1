using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.View.Actors.Helpers;

namespace GalraLio.MyGym.Presentation
{
	/// <summary>
	/// What the presenters may ask of the characters' presenter: the actors and portraits of the
	/// persons, the player's selection, kicking a visitor, and what happens to the characters.
	/// </summary>
	public interface ICharacterInteractionProvider
	{
		/// <summary>
		/// A character was selected; focus: the camera turns to him.
		/// </summary>
		event Action<IPersonInfo, bool> onCharacterSelected;

		event Action<IPersonInfo> onCharacterDeselected;

		/// <summary>
		/// A character's exercise on an equipment (by id) ended.
		/// </summary>
		event Action<IPersonInfo, int, Exercise, ExerciseInitiator, ExerciseFlags> onEndExercise;

		/// <summary>
		/// PersonData.InvalidId when nobody is selected.
		/// </summary>
		int selectedCharacterId { get; }

		/// <summary>
		/// Null when the person has no actor.
		/// </summary>
		ICharacterActor GetCharacterActor(int id);

		void SelectCharacter(int id);

		void DeselectCharacter(int id);

		void KickVisitor(int id);

		CharacterPortrait GetPortrait(int id);

		/// <summary>
		/// A portrait of looks that belong to nobody yet, for the view named viewName.
		/// </summary>
		CharacterPortrait GetPortrait(PersonAppearance appearance, string viewName);

		/// <summary>
		/// Shows again what the character's overhead icon tells (e.g. whether a juice bar
		/// customer's order is in stock).
		/// </summary>
		void UpdateOverheadUI(int id);
	}
}
