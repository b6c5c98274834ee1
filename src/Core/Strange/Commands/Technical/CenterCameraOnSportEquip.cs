/*
 * Centres the camera on the sport club equipment that matches the injected shop item. The
 * equipment manager supplies an available locked static piece with the item's Id and its room
 * index. The scene's presenter then gives the actor at that index, whose position the camera moves
 * to.
 */
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.CameraHelpers;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical
{
	public class CenterCameraOnSportEquip : Command
	{
		[Inject]
		public IEquipmentManager EquipmentManager { get; set; }
		
		[Inject]
		public EstateShopItem Data { get; set; }
		
		public override void Execute()
		{
			var staticEquip = EquipmentManager.FindAvailableLockedStaticEquipment(RoomType.SportClub, Data.Id);
			// With no matching equipment the camera stays where it is.
			if (!staticEquip.HasValue)
				return;
			var scIndex= EquipmentManager.FindStaticEquipmentInRoom(staticEquip.Value);
			var presenter = UnityEngine.Object.FindObjectOfType<BasePresenter>();
			var interactionProvider = presenter.equipmentInteractionProvider;
			var equip = interactionProvider.GetEquipmentActor(scIndex);
			if (equip != null)
			    CameraController.instance.CenterCameraOn(equip.gameObject.transform.position);
		}
	}
}
