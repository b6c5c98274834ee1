/*
 * Trainer character type that adds nothing to the behavior it inherits from CharacterActor.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.Actors {
	/// <summary>
	/// Attaching this also makes Unity add a NavigationController, and a second instance on the
	/// same GameObject is refused.
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/Actors/Character Trainer Actor")]
	[RequireComponent(typeof(MyGym.View.NavigationHelpers.NavigationController))]
	public class CharacterTrainerActor : CharacterActor {
	}
}
