/*
 * Defines a StaticEvent type whose nested Delegate handlers receive the one Equipment listed in
 * its generic arguments.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentEndExerciseEvent : StaticEvent< EquipmentEndExerciseEvent.Delegate,
					Equipment > // equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
