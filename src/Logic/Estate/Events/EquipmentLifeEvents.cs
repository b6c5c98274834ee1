using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Estate.Events
{
	/// <summary>
	/// Raised when an equipment comes into the gym; restored tells whether it was loaded from the
	/// save rather than bought or unlocked now.
	/// </summary>
	public class EquipmentBirthEvent : StaticEvent< EquipmentBirthEvent.Delegate,
					Equipment, // equipment
					bool >     // restored
	{
		public delegate void Delegate( Equipment equipment, bool restored );
	}

	/// <summary>
	/// Raised with the id of an equipment that was sold or removed.
	/// </summary>
	public class EquipmentDeathEvent : StaticEvent< EquipmentDeathEvent.Delegate,
					int > // equipment id
	{
		public delegate void Delegate( int equipmentId );
	}

	/// <summary>
	/// Raised when an equipment is selected or deselected.
	/// </summary>
	public class EquipmentSelectionEvent : StaticEvent< EquipmentSelectionEvent.Delegate,
					Equipment, // equipment
					bool >     // selected
	{
		public delegate void Delegate( Equipment equipment, bool selected );
	}
}
