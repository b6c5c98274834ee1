/*
 * Defines a StaticEvent type whose handlers, typed by the nested Delegate, take a single Equipment
 * argument.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentEndRepairEvent : StaticEvent< EquipmentEndRepairEvent.Delegate,
					Equipment  > // Equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
