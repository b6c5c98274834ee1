/*
 * Passerby character type that adds nothing to the behavior it inherits from CharacterActor.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.Actors {
	/// <summary>
	/// Only one is allowed per GameObject, and Unity adds the required NavigationController when
	/// this is attached.
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/Actors/Character Passerby Actor")]
	[RequireComponent(typeof(MyGym.View.NavigationHelpers.NavigationController))]
	public class CharacterPasserbyActor : CharacterActor {
	}
}
