/*
 * Message read from JSON that names a piece of equipment and a helper's name, social id, network
 * and profile id. On arrival it subscribes to EquipmentStateChanged and passes itself to
 * OnEquipmentFixedByFriend. It removes itself once that equipment moves from BrokenHelpReceived to
 * Idle. It is outdated when the equipment is missing or in any other state than those two broken
 * states.
 */
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Logic.Estate.Facade;
using strange.extensions.mediation.impl;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraLio.MyGym.Network.Messages
{
	public class EquipmentFixedMessage : Message
	{
		[JsonProperty("equipment_id")]
		public int EquipmentId { get; set; }

		[JsonProperty("helper_name")]
		public string Name { get; set; }

		[JsonProperty("helper_social_id")]
		public string SocialId { get; set; }

		/// <summary>
		/// The network is read from its name as a string, not from a number.
		/// </summary>
		[JsonProperty("helper_network")]
		[JsonConverter(typeof(StringEnumConverter))]
		public SocialNetworkType SocialNetworkType { get; set; }

		[JsonProperty("profile_id")]
		public string ProfileId { get; set; }

		[Inject]
		public ILogicEquipmentManager EquipmentManager { get; set; }

		[Inject]
		public EquipmentStateChanged EquipmentStateChanged { get; set; }

		public override bool IsOutdated
		{
			get
			{
				var equipment = EquipmentManager.FindEquipmentById(EquipmentId);
				return equipment?.state != EquipmentState.BrokenHelpReceived 
				       && equipment?.state != EquipmentState.BrokenHelpRequested;
			}
		}

		public override void OnMessageArrived()
		{
			// Subscribing first means a state change raised during OnEquipmentFixedByFriend is
			// already seen.
			EquipmentStateChanged.AddListener(OnEquipmentStateChanged);

			EquipmentManager.OnEquipmentFixedByFriend(this);
		}
		
		private void OnEquipmentStateChanged(IEquipmentInfo equipmentInfo, EquipmentState oldState)
		{
			if (equipmentInfo.id == EquipmentId 
			    && equipmentInfo.state == EquipmentState.Idle 
			    && oldState == EquipmentState.BrokenHelpReceived)
			{
				// Unsubscribing before Remove keeps the handler from reacting to later changes of
				// the same equipment.
				EquipmentStateChanged.RemoveListener(OnEquipmentStateChanged);
				Remove();
			}
		}

		public override string ToString()
		{
			return $"{nameof(EquipmentId)}: {EquipmentId}, {nameof(Name)}: {Name}, {nameof(SocialId)}: {SocialId}, {nameof(SocialNetworkType)}: {SocialNetworkType}";
		}
	}
}
