/*
 * Defines a StaticEvent type with the same handler shape as EquipmentStartExerciseEvent:
 * Equipment, int exerciseAnimation, float speed, in that order.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentSwitchExerciseEvent : StaticEvent< EquipmentSwitchExerciseEvent.Delegate,
					Equipment, // equipment
					int,       // exerciseAnimation
					float >    // speed
	{
		public delegate void Delegate( Equipment equipment, int exerciseAnimation, float speed );
	}
}
