/*
 * Defines a StaticEvent type whose handlers receive an Equipment and the canSellOrStore flag, in
 * the same order as its generic arguments.
 */
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	public class EquipmentEditModeEvent : StaticEvent< EquipmentEditModeEvent.Delegate,
					Equipment,
					bool > // canSellOrStore
	{
		public delegate void Delegate( Equipment equipment, bool canSellOrStore );
	}
}
