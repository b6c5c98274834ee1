/*
 * Defines a StaticEvent type whose handlers receive an Equipment and the int newUpgradeLevel,
 * ordered as its generic arguments.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentUpgradedEvent : StaticEvent< EquipmentUpgradedEvent.Delegate,
					Equipment, // equipment
					int >      // newUpgradeLevel
	{
		public delegate void Delegate( Equipment equipment, int newUpgradeLevel );
	}
}
