/*
 * Defines a StaticEvent type whose nested Delegate handlers take one Equipment argument, matching
 * its second generic argument.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentAssemblyStartEvent : StaticEvent< EquipmentAssemblyStartEvent.Delegate,
					Equipment> // Equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
