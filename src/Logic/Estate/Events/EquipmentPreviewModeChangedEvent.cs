/*
 * Defines a StaticEvent type whose nested Delegate handlers are passed one Equipment, the only
 * argument type it lists.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentPreviewModeChangedEvent : StaticEvent< EquipmentPreviewModeChangedEvent.Delegate,
					Equipment > // equipment
	{
		public delegate void Delegate( Equipment equipment );
	}
}
