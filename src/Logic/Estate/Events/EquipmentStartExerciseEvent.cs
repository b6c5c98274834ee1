/*
 * Defines a StaticEvent type whose generic arguments list the handler's parameter types in order:
 * Equipment, the int exerciseAnimation and the float speed.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentStartExerciseEvent : StaticEvent< EquipmentStartExerciseEvent.Delegate,
					Equipment, // equipment
					int,       // exerciseAnimation
					float >    // speed
	{
		public delegate void Delegate( Equipment equipment, int exerciseAnimation, float speed );
	}
}
