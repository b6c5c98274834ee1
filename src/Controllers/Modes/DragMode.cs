/*
 * Base class for input modes in which every gesture, pinch, wheel, twist and editor-update hook is
 * a virtual no-op, so a subclass overrides only what it handles. The owner assigns EventSystem and
 * calls Start before routing events, and a subclass ends itself by calling FireDragModeComplete,
 * which raises Complete.
 */
using System;
using Galralio.Base.Utils;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.Controllers.Modes
{
    public abstract class DragMode
    {
        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers, or after all have
        /// unsubscribed, never meets a null delegate.
        /// </summary>
        public event Action Complete = () => {};
        
        public EventSystem EventSystem { get; set; }

        public virtual void Start()
        {
        }

        public virtual void OnDrag(Gesture gesture)
        {
        }

        public virtual void OnTouchStart(Gesture gesture)
        {
        }

        public virtual void OnDragStart(Gesture gesture)
        {
        }

        protected void FireDragModeComplete()
        {
            Complete();
        }

        public virtual void OnDragEnd(Gesture gesture)
        {
        }

        public virtual void Abort()
        {
        }

        public virtual void OnTouchUp(Gesture gesture)
        {
        }

        public virtual void OnOverUiElement(Gesture gesture)
        {
        }

        public virtual void OnUiTouchUp(Gesture gesture)
        {
        }

        /// <summary>
        /// Projects a screen position onto geometry in the WorldFloor layer only and returns the
        /// hit point.
        /// </summary>
        protected Vector3 PointOnPlane(Vector2 screenPosition)
        {
            return TouchUtils.HitPoint(screenPosition, LayerMask.GetMask(new string[]{ "WorldFloor" }) ).Value;
        }

        public virtual void OnPinch(float delta)
        {
        }

        public virtual void OnMouseWheel(float delta)
        {
        }

        public virtual void CleanUp()
        {
        }

        public virtual void OnTwist(Gesture gesture)
        {
        }

        public virtual void EditorUpdate()
        {
        }
    }
}
