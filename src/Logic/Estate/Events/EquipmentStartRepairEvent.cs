/*
 * Defines a StaticEvent type whose nested Delegate handlers take one Equipment, matching its
 * generic argument list.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentStartRepairEvent : StaticEvent< EquipmentStartRepairEvent.Delegate,
					Equipment > // Equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
