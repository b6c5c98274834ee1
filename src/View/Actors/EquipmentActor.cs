using System.Collections.Generic;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.Actors
{
    /// <summary>
    /// An equipment model in a room: stands where its placement puts it (the footprint's origin
    /// cell and a heading in quarter turns), in the room object's local space; its footprint on the
    /// floor and on the wall is set on the prefab. It tints its renderers while edited, carries the
    /// equipment's overhead icons and passes the pointer events on to its presenter.
    /// </summary>
    public class EquipmentActor : MonoBehaviour, IEquipmentActor, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
    {
        [SerializeField] protected RoomCoordinates footprint = new RoomCoordinates(2, 2);
        [SerializeField] protected bool isWallMounted;
        [SerializeField] protected bool isOccupyingFloorSpace = true;
        [SerializeField] protected RoomCoordinates wallFootprint = new RoomCoordinates(2, 1);

        /// <summary>Cells kept free on each side along the wall.</summary>
        [SerializeField] protected int wallMargin;

        [SerializeField] protected Vector3 modelShift;
        [SerializeField] protected bool isSelectable = true;
        [SerializeField] protected bool isEditable = true;

        /// <summary>The point the overhead icons follow (the actor itself when not set).</summary>
        [SerializeField] protected Transform overheadAnchor;

        private readonly List<OverheadIconInstanceHolder> overheadIcons = new List<OverheadIconInstanceHolder>();
        private readonly Dictionary<Renderer, Material> originalMaterials = new Dictionary<Renderer, Material>();
        private EquipmentPlacement editStartPlacement;
        private Material editModeMaterial;
        private Material invalidPlacementMaterial;
        private bool editMode;
        private bool lifted;
        private PlacementResult occupation;
        private float wrongPlacementUntil;
        private IWorldPositionProvider worldPositionProvider;

        public int id { get; private set; } = EquipmentData.InvalidId;

        public IEquipmentInfo equipmentInfo { get; private set; }

        public RoomConductor roomConductor { get; private set; }

        public DisplayMode displayMode { get; private set; }

        public GameObject staticMeshImpostor { get; private set; }

        public EquipmentActorSettings settings { get; private set; }

        public PresentationEquipmentManagerBase presenter { get; private set; }

        public EquipmentPlacement placement { get; private set; } = EquipmentPlacement.Invalid;

        /// <summary>The cells it takes where it stands; else whether its place is free.</summary>
        public PlacementResult placementState => roomConductor == null ? new PlacementResult(PlacementResult.OccupationState.Invalid)
            : occupation.HasOccupation ? occupation : roomConductor.CheckOccupationMap(this);

        public bool selectable => isSelectable;

        public bool editable => isEditable;

        public bool wallMounted => isWallMounted;

        public bool occupiesFloorSpace => isOccupyingFloorSpace;

        public RoomCoordinates size => footprint;

        public RoomCoordinates orientedSize => footprint.GetOrientedSize(placement.Heading);

        public RoomCoordinates wallSize => wallFootprint;

        public RoomCoordinates wallSizeWithMargin => new RoomCoordinates(wallFootprint.x + 2 * wallMargin, wallFootprint.y);

        public RoomCoordinates orientedWallSizeWithMargin => wallSizeWithMargin.GetOrientedSize(placement.Heading);

        /// <summary>
        /// Origin of the wall strip with its margins: along the wall the placement backs onto (the
        /// near side at headings 0 and 1, the far side at 2 and 3), as RoomConductor.FindFreeSpaceOnWall
        /// looks for it.
        /// </summary>
        public RoomCoordinates wallPositionWithMargin
        {
            get
            {
                RoomCoordinates at = placement.Position;
                switch ((int)placement.Direction)
                {
                    case 0:
                        return new RoomCoordinates(at.x - wallMargin, at.y);
                    case 1:
                        return new RoomCoordinates(at.x, at.y - wallMargin);
                    case 2:
                        return new RoomCoordinates(at.x - wallMargin, at.y + footprint.y - wallFootprint.y);
                    default:
                        return new RoomCoordinates(at.x + footprint.SizeRotated.x - wallFootprint.SizeRotated.x, at.y - wallMargin);
                }
            }
        }

        public Vector3 shift => modelShift;

        public Vector3 shiftRotated => EquipmentPlacement.GetShiftRotated(modelShift, placement.Heading);

        public Vector3 position => transform.position;

        public Vector3 localPosition => transform.localPosition;

        public int layer
        {
            get => gameObject.layer;
            set => transform.SetLayerRecursive(value);
        }

        /// <summary>A drag moves the equipment only past the drag threshold of the event system.</summary>
        public bool useDragThreshold { get; set; }

        public IWorldPositionProvider defaultWorldPositionProvider =>
            worldPositionProvider ?? (worldPositionProvider = new DynamicWorldPositionProvider(overheadAnchor != null ? overheadAnchor : transform));

        public OverheadUIIcon overheadUIIcon => overheadIcons.Count > 0 ? overheadIcons[overheadIcons.Count - 1].icon : null;

        public ActorPointerEvent<int> pointerDownEvent { get; } = new ActorPointerEvent<int>();

        public ActorPointerEvent<int> pointerUpEvent { get; } = new ActorPointerEvent<int>();

        public ActorPointerEvent<int> pointerClickEvent { get; } = new ActorPointerEvent<int>();

        public ActorPointerEvent<int> dragEvent { get; } = new ActorPointerEvent<int>();

        public void Init(PresentationEquipmentManagerBase presenter, int id, IEquipmentInfo equipmentInfo,
            RoomConductor roomConductor, DisplayMode displayMode, GameObject staticMeshImpostor,
            Material editModeMaterial, Material invalidPlacementMaterial, EquipmentActorSettings settings)
        {
            this.presenter = presenter;
            this.id = id;
            this.equipmentInfo = equipmentInfo;
            this.roomConductor = roomConductor;
            this.displayMode = displayMode;
            this.staticMeshImpostor = staticMeshImpostor;
            this.editModeMaterial = editModeMaterial;
            this.invalidPlacementMaterial = invalidPlacementMaterial;
            this.settings = settings;

            // A bought equipment stands in its room object; a static one is already there, and its
            // placement is where it stands.
            if (!equipmentInfo.isStatic && roomConductor != null)
                transform.SetParent(roomConductor.roomObject.transform, false);
            else if (roomConductor != null)
            {
                int heading = Mathf.RoundToInt(transform.localEulerAngles.y / 90f) & 3;
                Vector3 local = roomConductor.roomObject.transform.InverseTransformPoint(transform.position);
                RoomCoordinates orientedFootprint = footprint.GetOrientedSize(heading);
                placement = new EquipmentPlacement(roomConductor.coordsMapper.AlignPositionToRoomCoordinatesRounded(local, orientedFootprint, EquipmentPlacement.GetShiftRotated(modelShift, heading)), heading, id);
            }

            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                renderer.enabled = displayMode != DisplayMode.Hidden;
            UpdateOccupation(true);
        }

        public void Destroy()
        {
            UpdateOccupation(false);
            RemoveOverheadUIIcon();
            Object.Destroy(gameObject);
        }

        public void SetPlacement(EquipmentPlacement placement)
        {
            // The placement keeps this actor's id (BlockGridRoomView reads it), whoever made it.
            this.placement = new EquipmentPlacement(placement.Position, placement.Heading, id);
            if (roomConductor != null)
                transform.localPosition = roomConductor.coordsMapper.AlignPositionFromRoomCooordinates(placement.Position, orientedSize, shiftRotated);
            transform.localRotation = Quaternion.Euler(0f, 90f * placement.Heading, 0f);
            UpdateOccupation(true);
            UpdateTint();
        }

        public void ResetPlacement()
        {
            if (editStartPlacement != null)
                SetPlacement(editStartPlacement);
        }

        public void SetEditMode(bool editMode, bool selected)
        {
            // The placement to go back to is the one the edit began at.
            if (editMode && !this.editMode)
                editStartPlacement = placement.Snapshot;

            this.editMode = editMode;
            lifted = editMode && selected;
            UpdateOccupation(true);
            UpdateTint();
        }

        public void SetWrongPlacementHighlight(float seconds)
        {
            wrongPlacementUntil = Time.time + seconds;
            UpdateTint();
        }

        public void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting)
        {
            if (removeExisting)
                RemoveOverheadUIIcon();
            else if (iconHolder.autoHideExisting)
                foreach (OverheadIconInstanceHolder other in overheadIcons)
                    other.icon?.gameObject.SetActive(false);

            if (iconHolder.icon != null && iconHolder.icon.worldPositionProvider == null)
                iconHolder.icon.worldPositionProvider = defaultWorldPositionProvider;

            iconHolder.icon?.gameObject.SetActive(true);
            overheadIcons.Add(iconHolder);
        }

        /// <summary>
        /// Destroys the icons given to it; one its owner keeps (the presenter's placement icon) is
        /// only hidden, for its next use.
        /// </summary>
        public void RemoveOverheadUIIcon()
        {
            foreach (OverheadIconInstanceHolder icon in overheadIcons)
            {
                if (icon.owner != null)
                    icon.icon?.gameObject.SetActive(false);
                else
                    icon.Cleanup();
            }

            overheadIcons.Clear();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDownEvent.Invoke(id, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerUpEvent.Invoke(id, eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            pointerClickEvent.Invoke(id, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            dragEvent.Invoke(id, eventData);
        }

        private void Update()
        {
            if (wrongPlacementUntil > 0f && Time.time >= wrongPlacementUntil)
            {
                wrongPlacementUntil = 0f;
                UpdateTint();
            }
        }

        private void OnDestroy()
        {
            RemoveOverheadUIIcon();
        }

        /// <summary>
        /// Frees its cells in the room's maps, then takes them again where it stands: not when it is
        /// a preview not bought yet, lifted for editing (it does not stand in its own way) or gone.
        /// </summary>
        private void UpdateOccupation(bool standing)
        {
            if (roomConductor == null)
                return;
            roomConductor.RemoveEquipmentFromOccupationMap(occupation);
            occupation = standing && !lifted && id != EquipmentData.InvalidId && placement.IsValid()
                ? roomConductor.AddEquipmentToOccupationMap(this) : new PlacementResult();
        }

        /// <summary>
        /// The invalid-placement material while it stands in the way or, being edited, stands on a
        /// taken place; the edit-mode material while edited; its own materials otherwise.
        /// </summary>
        private void UpdateTint()
        {
            bool wrong = wrongPlacementUntil > 0f || (editMode && roomConductor != null && !placementState.IsValid);
            Material tint = wrong ? invalidPlacementMaterial : editMode ? editModeMaterial : null;
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
            {
                if (!originalMaterials.ContainsKey(renderer))
                    originalMaterials[renderer] = renderer.sharedMaterial;
                renderer.sharedMaterial = tint != null ? tint : originalMaterials[renderer];
            }
        }
    }
}
