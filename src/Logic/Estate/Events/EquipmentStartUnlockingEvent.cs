/*
 * Defines a StaticEvent type whose handlers, typed by the nested Delegate, are passed a single
 * Equipment.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentStartUnlockingEvent : StaticEvent< EquipmentStartUnlockingEvent.Delegate,
					Equipment  > // Equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
