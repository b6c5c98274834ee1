/*
 * Message carrying an equipment id that counts as outdated unless the equipment is found and still
 * in BrokenHelpRequested, so a missing equipment is outdated too.
 */
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Estate.Facade;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Network.Messages
{
	public class EquipmentBrokenMessage : Message
	{
		[JsonProperty("equipment_id")]
		public int EquipmentId { get; set; }

		[Inject]
		public ILogicEquipmentManager EquipmentManager { get; set; }

		public override bool IsOutdated
		{
			get
			{
				var equipment = EquipmentManager.FindEquipment(EquipmentId);
				return equipment?.state != EquipmentState.BrokenHelpRequested;
			}
		}
	}
}
