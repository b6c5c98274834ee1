/*
 * Visitor character type that adds nothing to the behavior it inherits from CharacterActor.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.Actors {
	/// <summary>
	/// Unity keeps this to one per GameObject and adds a NavigationController alongside it when it
	/// is attached.
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/Actors/Character Visitor Actor")]
	[RequireComponent(typeof(MyGym.View.NavigationHelpers.NavigationController))]
	public class CharacterVisitorActor : CharacterActor {
	}
}
