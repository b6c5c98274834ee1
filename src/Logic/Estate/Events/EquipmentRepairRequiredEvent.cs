/*
 * Defines a StaticEvent type whose handlers, typed by the nested Delegate, receive a single
 * Equipment.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentRepairRequiredEvent : StaticEvent< EquipmentRepairRequiredEvent.Delegate,
					Equipment  > // Equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
