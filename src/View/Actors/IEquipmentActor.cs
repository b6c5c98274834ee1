using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.View.Actors
{
	/// <summary>
	/// A placed equipment in a room: its footprint on the floor and on the wall, its placement
	/// (and whether that placement is valid), the edit mode, its overhead icon and its pointer
	/// events. The id is the equipment id (EquipmentData.InvalidId for a preview not bought yet).
	/// </summary>
	public interface IEquipmentActor : IActor<int>
	{
		IEquipmentInfo equipmentInfo { get; }

		RoomConductor roomConductor { get; }

		/// <summary>
		/// Sets the actor up for an equipment in a room; staticMeshImpostor stands in for it in a
		/// baked room, the materials (default when null) tint it while it is placed.
		/// </summary>
		void Init(PresentationEquipmentManagerBase presenter, int id, IEquipmentInfo equipmentInfo,
			RoomConductor roomConductor, DisplayMode displayMode, GameObject staticMeshImpostor,
			Material editModeMaterial, Material invalidPlacementMaterial, EquipmentActorSettings settings);

		void Destroy();

		EquipmentPlacement placement { get; }

		/// <summary>
		/// How the current placement fits the room.
		/// </summary>
		PlacementResult placementState { get; }

		void SetPlacement(EquipmentPlacement placement);

		/// <summary>
		/// Back to the placement it had when its editing began.
		/// </summary>
		void ResetPlacement();

		bool selectable { get; }

		bool editable { get; }

		bool wallMounted { get; }

		bool occupiesFloorSpace { get; }

		/// <summary>
		/// Footprint in cells at heading 0.
		/// </summary>
		RoomCoordinates size { get; }

		RoomCoordinates orientedSize { get; }

		RoomCoordinates wallSize { get; }

		RoomCoordinates wallSizeWithMargin { get; }

		RoomCoordinates orientedWallSizeWithMargin { get; }

		RoomCoordinates wallPositionWithMargin { get; }

		/// <summary>
		/// Offset of the model from the footprint's origin at heading 0.
		/// </summary>
		Vector3 shift { get; }

		Vector3 shiftRotated { get; }

		Vector3 position { get; }

		Vector3 localPosition { get; }

		int layer { get; set; }

		bool useDragThreshold { get; set; }

		/// <summary>
		/// editMode: the equipment is being edited (or its room is in edit mode); selected: it is
		/// the one being moved.
		/// </summary>
		void SetEditMode(bool editMode, bool selected);

		/// <summary>
		/// Shows for the given seconds that the equipment stands in the way.
		/// </summary>
		void SetWrongPlacementHighlight(float seconds);

		OverheadUIIcon overheadUIIcon { get; }

		void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting);

		void RemoveOverheadUIIcon();

		ActorPointerEvent<int> pointerDownEvent { get; }

		ActorPointerEvent<int> pointerUpEvent { get; }

		ActorPointerEvent<int> pointerClickEvent { get; }

		ActorPointerEvent<int> dragEvent { get; }
	}
}
