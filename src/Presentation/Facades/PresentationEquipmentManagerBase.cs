/*
 * Presents the logic's equipment in the scene. CreateEquipmentRequest looks up the room view and
 * builds or finds an actor. It initializes the actor with a cached hidden impostor per estate
 * type, applies any valid placement and stores it in actors by equipment id. Selection always goes
 * through the logic: requests call logic.SelectEquipmentRequest, and the logic's bridge events
 * then set selectedActor and raise the public events. The virtual members hold the view-only
 * behaviour, and subclasses may override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades.Interfaces;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Shows the equipment the logic has: an actor per equipment, made from the prefab named by
    /// its shop config's mesh (equipmentPrefabs) or, for static equipment, the scene object of its
    /// name under its room. It passes the logic's selection on to the other presenters
    /// (IEquipmentInteractionProvider) and lets a tap select an equipment. The game presenter adds
    /// editing, previews and overhead icons; the demo one only shows a visited gym.
    /// </summary>
    public abstract class PresentationEquipmentManagerBase :
        BasePresenter<IPresentationEquipmentManager, ILogicEquipmentManager>,
        IPresentationEquipmentManager
    {
        /// <summary>
        /// Names instances like Equipment_12_Bench, from id 12 and a name key " Bench_" trimmed of
        /// spaces and underscores.
        /// </summary>
        protected static readonly string nameFormatString = "Equipment_{0}_{1}";
        protected static readonly char[] nameTrimChars = { ' ', '_' };

        [Header("Equipment")]
        [Tooltip("Prefabs of the equipment models, found by the name the shop config gives as mesh.")]
        public List<GameObject> equipmentPrefabs = new List<GameObject>();

        /// <summary>
        /// Handed to every actor's Init.
        /// </summary>
        public EquipmentActorSettings actorSettings = new EquipmentActorSettings();

        [Header("Overhead UI")]
        public SingleActionIcon equipmentOverheadIconPrefab;
        public FixedEquipIcon fixedEquipIconPrefab;

        /// <summary>
        /// Keyed by equipment id with one actor per id, so a repeated create request only refreshes
        /// the existing actor.
        /// </summary>
        protected Dictionary<int, IEquipmentActor> actors = new Dictionary<int, IEquipmentActor>();
        /// <summary>
        /// Set from the logic's selected event; cleared when that actor is deselected or destroyed.
        /// </summary>
        protected IEquipmentActor selectedActor;
        protected CameraController cameraController;

        /// <summary>
        /// Keyed by estate type id, or -1 when an actor has no info or type. All actors of one type
        /// share the entry.
        /// </summary>
        private readonly Dictionary<int, GameObject> impostors = new Dictionary<int, GameObject>();
        private Transform impostorsRoot;

        public event Action<int, IEquipmentInfo> onEquipmentSelected;
        public event Action<int> onEquipmentDeselected;
        public event Action<int> onEquipmentDestroyed;

        #region Interface

        /// <summary>
        /// No movement marker unless a subclass gives one.
        /// </summary>
        public virtual EquipmentMovementMarker movementMarker => null;

        /// <summary>
        /// Nothing is ever being edited here.
        /// </summary>
        public virtual int editingEquipmentId => EquipmentData.InvalidId;

        /// <summary>
        /// A missing logic reads as no selection.
        /// </summary>
        public int selectedEquipmentId => logic != null ? logic.selectedEquipmentId : EquipmentData.InvalidId;

        public bool isInEditMode => logic != null && logic.isInEditMode;

        public IEquipmentActor GetEquipmentActor(int equipmentId)
        {
            return actors.TryGetValue(equipmentId, out var actor) ? actor : null;
        }

        /// <summary>
        /// Asking for the already selected id does nothing, unless deselection is allowed, in which
        /// case it deselects. A different id replaces the selection. selectedActor changes only
        /// when the logic's event comes back.
        /// </summary>
        public virtual void SelectEquipmentRequest(int equipmentId, bool allowDeselectionIfSelected)
        {
            if (logic == null)
            {
                return;
            }

            if (equipmentId == logic.selectedEquipmentId)
            {
                if (allowDeselectionIfSelected)
                {
                    logic.SelectEquipmentRequest(EquipmentData.InvalidId);
                }

                return;
            }

            logic.SelectEquipmentRequest(equipmentId);
        }

        public virtual void DeselectEquipmentRequest()
        {
            logic?.SelectEquipmentRequest(EquipmentData.InvalidId);
        }

        public virtual void DeselectEquipmentIfSelectedRequest(int equipmentId)
        {
            // InvalidId is skipped, so "nothing selected" never matches and triggers a needless
            // deselect.
            if (logic != null && equipmentId != EquipmentData.InvalidId && logic.selectedEquipmentId == equipmentId)
            {
                logic.SelectEquipmentRequest(EquipmentData.InvalidId);
            }
        }

        public void CreateEquipmentRequest(IEquipmentInfo equipmentInfo, EquipmentPlacement placement)
        {
            // An existing actor is not rebuilt. Only its overhead UI is refreshed, and the given
            // placement is ignored.
            if (actors.ContainsKey(equipmentInfo.id))
            {
                UpdateEquipmentRequest(equipmentInfo.id);
                return;
            }

            // The room is looked up by the string of roomName. A missing provider or room logs a
            // warning and shows nothing.
            IRoomView room = clubInteractionProvider?.GetRoom(equipmentInfo.roomName.ToString());
            if (room == null)
            {
                Debug.LogWarningFormat("No room '{0}' to show equipment {1} in.", equipmentInfo.roomName, equipmentInfo.id);
                return;
            }

            // Static equipment reuses its object already in the scene; other equipment is
            // instantiated from a prefab.
            IEquipmentActor actor = equipmentInfo.isStatic ? FindStaticActor(room, equipmentInfo) : CreateActor(equipmentInfo);
            if (actor == null)
            {
                return;
            }

            // Init receives the impostor shared by the actor's estate type. A placement is applied
            // afterwards, only when one is given and valid.
            actor.Init(this, equipmentInfo.id, equipmentInfo, room.RoomConductor, room.ActorsDisplayMode,
                CreateCachedStaticMeshImpostorForSkinnedEquipment(actor), null, null, actorSettings);
            if (placement != null && placement.IsValid())
            {
                actor.SetPlacement(placement);
            }

            actors[equipmentInfo.id] = actor;
            // Handlers follow the current edit mode; placing is never allowed from this path.
            SetActorEventHandlers(actor, isInEditMode, false);
            UpdateOverheadUI(actor);
        }

        public virtual void DestroyEquipmentRequest(int id)
        {
            if (!actors.TryGetValue(id, out var actor))
            {
                return;
            }

            // Removed from the map before it is destroyed and before the event, so listeners no
            // longer find it through GetEquipmentActor.
            actors.Remove(id);
            if (actor == selectedActor)
            {
                selectedActor = null;
            }

            // Static equipment stays in the scene.
            if (!actor.equipmentInfo.isStatic)
            {
                actor.Destroy();
            }

            // Raised for static equipment too, even though its object stays in the scene.
            onEquipmentDestroyed?.Invoke(id);
        }

        public void UpdateEquipmentRequest(int id)
        {
            if (actors.TryGetValue(id, out var actor))
            {
                UpdateOverheadUI(actor);
            }
        }

        public EquipmentPlacement? GetEquipmentPlacement(int id)
        {
            // Null when no actor exists for the id.
            return actors.TryGetValue(id, out var actor) ? actor.placement : null;
        }

        /// <summary>
        /// A visited gym has nothing to place.
        /// </summary>
        public virtual bool EquipmentStartPreviewModeRequest(IEquipmentInfo equipmentInfo, Action<EquipmentPlacement?> onPreviewComplete)
        {
            return false;
        }

        /// <summary>
        /// Nothing to end, since no preview ever starts here.
        /// </summary>
        public virtual void EquipmentEndPreviewModeRequest()
        {
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();
            // Impostors sit under an inactive child of this object. They are never rendered, and
            // they are destroyed together with the presenter.
            impostorsRoot = new GameObject("EquipmentImpostors").transform;
            impostorsRoot.SetParent(transform, false);
            impostorsRoot.gameObject.SetActive(false);
        }

        #region Logic events

        /// <summary>
        /// Bound by name to the logic's event. An id with no actor leaves selectedActor null, but
        /// the event is still passed on.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("EquipmentSelectedEvent")]
        private void OnEquipmentSelectedEvent(int id, IEquipmentInfo equipmentInfo)
        {
            actors.TryGetValue(id, out selectedActor);
            onEquipmentSelected?.Invoke(id, equipmentInfo);
        }

        [BridgeBinder.BindBridgeEvent("EquipmentDeselectedEvent")]
        private void OnEquipmentDeselectedEvent(int id)
        {
            // Clears only when the deselected id is the held actor's, so a late deselect of an
            // older id keeps a newer selection.
            if (selectedActor != null && selectedActor.id == id)
            {
                selectedActor = null;
            }

            onEquipmentDeselected?.Invoke(id);
        }

        #endregion

        #region Actors

        /// <summary>
        /// The prefab named by the estate's shop mesh (or by its name key when no shop sells it).
        /// </summary>
        protected GameObject FindPrefab(IEquipmentInfo equipmentInfo)
        {
            // The first config with a matching id decides, searched in shopEquip, then shopDecor,
            // then sportEquipment; the name key is the last fallback. A matching config whose Mesh
            // is null falls through to the next source.
            string mesh = DataTables.instance.shopEquip
                              .Concat(DataTables.instance.shopDecor)
                              .Where(config => config.Id == equipmentInfo.estateType.id)
                              .Select(config => config.Mesh)
                              .FirstOrDefault()
                          ?? DataTables.instance.sportEquipment
                              .Where(config => config.Id == equipmentInfo.estateType.id)
                              .Select(config => config.Mesh)
                              .FirstOrDefault()
                          ?? equipmentInfo.estateType.locNameId;
            // Exact, case-sensitive name match. Null entries in the list are skipped, and the
            // result is null when no name matches.
            return equipmentPrefabs.FirstOrDefault(prefab => prefab != null && prefab.name == mesh);
        }

        private IEquipmentActor CreateActor(IEquipmentInfo equipmentInfo)
        {
            GameObject prefab = FindPrefab(equipmentInfo);
            if (prefab == null)
            {
                Debug.LogWarningFormat("No prefab for equipment '{0}'.", equipmentInfo.estateType.locNameId);
                return null;
            }

            GameObject instance = Instantiate(prefab);
            instance.name = string.Format(nameFormatString, equipmentInfo.id, equipmentInfo.estateType.locNameId.Trim(nameTrimChars));
            var actor = instance.GetComponent<IEquipmentActor>();
            if (actor == null)
            {
                Debug.LogWarningFormat("Prefab '{0}' has no equipment actor.", prefab.name);
                // An instance without an actor is destroyed, and null is returned so the caller
                // skips it.
                Destroy(instance);
            }

            return actor;
        }

        private static IEquipmentActor FindStaticActor(IRoomView room, IEquipmentInfo equipmentInfo)
        {
            // Inactive children are searched too. The first object whose name equals
            // staticEquipmentName wins, so of duplicate names under a room, only the first one
            // found is used.
            var actor = room.RoomObject.GetComponentsInChildren<IEquipmentActor>(true)
                .FirstOrDefault(a => a.gameObject.name == equipmentInfo.staticEquipmentName);
            if (actor == null)
            {
                Debug.LogWarningFormat("No scene object '{0}' for static equipment {1}.", equipmentInfo.staticEquipmentName, equipmentInfo.id);
            }

            return actor;
        }

        /// <summary>
        /// One hidden stand-in object per estate type, kept for the actors of rooms shown baked.
        /// </summary>
        protected GameObject CreateCachedStaticMeshImpostorForSkinnedEquipment(IEquipmentActor equipmentActor)
        {
            // -1 groups actors that have no info or no estate type.
            int estateTypeId = equipmentActor.equipmentInfo?.estateType?.id ?? -1;
            // Unity's null check also catches an impostor that was destroyed, so it is made again.
            if (!impostors.TryGetValue(estateTypeId, out var impostor) || impostor == null)
            {
                // Named after the first actor of its type to ask; later actors of that type get
                // the same object.
                impostor = new GameObject(equipmentActor.gameObject.name + "_impostor");
                impostor.transform.SetParent(impostorsRoot, false);
                impostors[estateTypeId] = impostor;
            }

            return impostor;
        }

        /// <summary>
        /// By default a tap selects the equipment (and a second tap deselects it).
        /// </summary>
        protected virtual void SetActorEventHandlers(IEquipmentActor actor, bool editingMode, bool allowPlacing)
        {
            // All listeners are cleared first, so calling this again on an actor never stacks
            // handlers.
            actor.pointerDownEvent.RemoveAllListeners();
            actor.pointerUpEvent.RemoveAllListeners();
            actor.pointerClickEvent.RemoveAllListeners();
            actor.dragEvent.RemoveAllListeners();
            actor.pointerClickEvent.AddListener(OnActorClick);
        }

        private void OnActorClick(int actorId, PointerEventData eventData)
        {
            // Unknown ids and actors marked as not selectable ignore taps. Passing true lets a tap
            // on the selected actor deselect it.
            if (actors.TryGetValue(actorId, out var actor) && actor.selectable)
            {
                SelectEquipmentRequest(actorId, true);
            }
        }

        /// <summary>
        /// A visited gym shows no overhead icons.
        /// </summary>
        protected virtual void UpdateOverheadUI(IEquipmentActor actor)
        {
            // Removes any icon, so an actor refreshed by UpdateEquipmentRequest ends up with none.
            actor.RemoveOverheadUIIcon();
        }

        #endregion
    }

    /// <summary>
    /// The equipment of a visited friend's gym: shown and selectable, never edited.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Equipment Manager Demo")]
    public class PresentationEquipmentManagerDemo : PresentationEquipmentManagerBase
    {
    }
}
