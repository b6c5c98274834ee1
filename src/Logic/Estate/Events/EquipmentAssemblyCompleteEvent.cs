/*
 * Defines a StaticEvent type whose generic arguments after Delegate mirror its handler parameters
 * in order: Equipment, then the skipped flag.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentAssemblyCompleteEvent : StaticEvent< EquipmentAssemblyCompleteEvent.Delegate,
					Equipment, // equipment
					bool >     // skipped
	{
		public delegate void Delegate( Equipment equipment, bool skipped );
	}
}
