// Stand-in for UnityEngine.EventSystems: event data, the handler interfaces, ExecuteEvents (which really calls the
// handlers on a target's components), EventTrigger, EventSystem and raycasters. There is no input module: the host
// sends events itself (a Button's onClick, a finger's press to what the raycasters find under it). A
// PhysicsRaycaster finds the colliders under a screen point (Physics.RaycastAll from its camera); nothing finds UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Events reach a behaviour only when the host calls ExecuteEvents.Execute on a target.
    /// EventSystem.RaycastAll gathers hits from every enabled raycaster, and EventTrigger passes
    /// each handler call on to the callbacks of its matching entries.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, and unlike Unity's BaseEventData there is no
        /// selectedObject, Use or used, so no handler can mark an event as used.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public List<GameObject> hovered = new List<GameObject>();

        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid { get { return module != null && gameObject != null; } }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        public LayerMask eventMask { get; set; } = -1;

        // The colliders of the mask's layers on the camera's ray through the pointer, nearest first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var camera = GetComponent<Camera>();
            if (camera == null) return;
            // Unity limits the ray to the camera's clip planes; here it is unbounded, so colliders
            // beyond the far plane are hit too.
            foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(eventData.position), float.PositiveInfinity, eventMask.value & camera.cullingMask).OrderBy(hit => hit.distance))
            {
                resultAppendList.Add(new RaycastResult { gameObject = hit.collider.gameObject, module = this, distance = hit.distance, worldPosition = hit.point, screenPosition = eventData.position });
            }
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        // The last enabled EventSystem, as in Unity.
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        public int pixelDragThreshold { get; set; } = 10;

        // What every active raycaster finds under the pointer, nearest first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var found = new List<RaycastResult>();
            foreach (Object raycaster in Player.FindObjects(typeof(BaseRaycaster), false))
            {
                if (((BaseRaycaster)raycaster).isActiveAndEnabled) ((BaseRaycaster)raycaster).Raycast(eventData, found);
            }
            raycastResults.Clear();
            // Unity orders hits by camera depth, sorting layer and order before distance; here
            // distance alone decides, whatever camera found the hit.
            raycastResults.AddRange(found.OrderBy(result => result.distance));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Current = this;
        }

        protected override void OnDisable()
        {
            if (s_Current == this) s_Current = null;
            base.OnDisable();
        }
    }

    /// <summary>
    /// The numbers match Unity's, but there is no PointerEnter, PointerExit, Scroll, Select or
    /// Submit, so those events never fire.
    /// </summary>
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        BeginDrag = 13,
        EndDrag = 14,
        Cancel = 16
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, ICancelHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
            set { m_Delegates = value; }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
        public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        // Calls the functor on each of the target's components that implement T (behaviours only when active and
        // enabled); true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        private static List<T> Handlers<T>(GameObject target)
        {
            var handlers = new List<T>();
            if (target == null || !target.activeInHierarchy) return handlers;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(handler);
            }
            return handlers;
        }
    }
}
