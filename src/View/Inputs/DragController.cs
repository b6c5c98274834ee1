/*
 * Routes EasyTouch gestures to one active DragMode at a time and turns touches and taps into
 * signals. Start finds the EventSystem, installs a CameraDragMode, then subscribes to EasyTouch's
 * static events, which OnDestroy removes again. StartDragMode hooks each new mode's Complete to
 * ResetDragMode, so a mode that finishes hands control back to a fresh CameraDragMode. A touch
 * down on an IUiDraggable swaps in a DraggingUiElementMode. Taps go first to ITappable components
 * and otherwise, unless blocked, become UserTappedOnScreen.
 */
using System.Linq;
using HedgehogTeam.EasyTouch;
using JetBrains.Annotations;
using GalraLio.MyGym.Controllers.Modes;
using GalraLio.MyGym.Logic.Serialization;
using Galralio.FairyChef.Controllers.Modes;
using Galralio.FairyChef.Views.UI;
using Galralio.Base.Utils;
using GalraLio.Shared.Views.UI;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

using Debug = GalraLio.Debug;

namespace GalraLio.MyGym.View.Inputs
{
    public class DragController : strange.extensions.mediation.impl.View
    {
        private DragMode drag;
        private DragMode Drag
        {
            get { return drag; }
            set
            {
                drag = value;
            }
        }

        private bool isBlocked;

        #region Injection

        [Inject]
        public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

        [Inject]
        public UserTouchedScreen UserTouchedScreen { get; set; }

        [Inject]
        public UserTappedOnScreen UserTappedOnScreen { get; set; }

        #endregion

        private EventSystem eventSystem;


        [UsedImplicitly]
        protected override void Start()
        {
            base.Start();

            // Looked up before the first mode is created, because StartDragMode hands this
            // EventSystem to every mode.
            eventSystem = FindObjectOfType<EventSystem>();

            // The handlers below call Drag without a null check, so a mode must exist before they
            // are subscribed.
            ResetDragMode();

            #region FairyChef event callbacks

            EasyTouch.On_DragEnd += OnDragEnd;
            EasyTouch.On_Drag += OnDrag;
            EasyTouch.On_DragStart += OnDragStart;
            EasyTouch.On_LongTapStart += OnLongTapStart;
            EasyTouch.On_TouchStart += OnTouchStart;
            EasyTouch.On_TouchUp += OnTouchUp;
            EasyTouch.On_SimpleTap += OnSimpleTap;
            EasyTouch.On_OverUIElement += OnOverUiElement;
            EasyTouch.On_UIElementTouchUp += OnUiElementTouchUp;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;
            EasyTouch.On_Twist += OnOnTwist;

            #endregion
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EasyTouch.On_DragEnd -= OnDragEnd;
            EasyTouch.On_Drag -= OnDrag;
            EasyTouch.On_DragStart -= OnDragStart;
            EasyTouch.On_LongTapStart -= OnLongTapStart;

            EasyTouch.On_TouchStart -= OnTouchStart;
            EasyTouch.On_TouchUp -= OnTouchUp;
            EasyTouch.On_SimpleTap -= OnSimpleTap;
            EasyTouch.On_OverUIElement -= OnOverUiElement;
            EasyTouch.On_UIElementTouchUp -= OnUiElementTouchUp;
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Twist -= OnOnTwist;
        }

        private void OnOnTwist(Gesture gesture)
        {
            Drag.OnTwist(gesture);
        }

        public void BlockAllTaps()
        {
            isBlocked = true;
        }

        public void AllowAllTaps()
        {
            isBlocked = false;
        }

        private void OnSimpleTap(Gesture gesture)
        {
            // Blocking affects only taps; touches, drags, pinches and twists still reach the
            // active mode.
            if (isBlocked)
            {
                return;
            }

            if (!ProcessTappables(gesture))
            {
                UserTappedOnScreen.Dispatch(gesture);
            }
        }

        /// <summary>
        /// Returns true when an ITappable consumed the tap by returning false from OnTap. The UI
        /// tappable is asked first, and if it returns true, world components are tried in
        /// descending TapPriority. Only those on the GameObject of the highest-priority one are
        /// called, stopping at the first false. Example: A on X with priority 5, B on Y with 3 and
        /// C on X with 1 calls A, then C, never B.
        /// </summary>
        private static bool ProcessTappables(Gesture gesture)
        {
            var tappable = gesture.position.GetComponentInUi<ITappable>();
            if (tappable != null && !tappable.OnTap())
            {
                return true;
            }

            var components = ((Vector3)gesture.position).GetTouchedComponentsInParent<ITappable>();

            if (!components.Any())
            {
                return false;
            }

            var tappables = components.OrderByDescending(x => x.TapPriority).ToList();

            var topmostGo = ((MonoBehaviour)tappables.First()).gameObject;

            foreach (var tap in tappables.Where(tappable1 => ((MonoBehaviour)tappable1).gameObject == topmostGo))
            {
                var tapResult = tap.OnTap();

                if (!tapResult)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnPinchIn(Gesture gesture)
        {
            Drag.OnPinch(-gesture.deltaPinch);
        }

        private void OnPinchOut(Gesture gesture)
        {
            Drag.OnPinch(gesture.deltaPinch);
        }

        private void OnUiElementTouchUp(Gesture gesture)
        {
            Drag.OnUiTouchUp(gesture);
        }

        private void OnOverUiElement(Gesture gesture)
        {
            // Unlike OnTouchStart, only the picked element itself is checked for a draggable, not
            // its parents.
            var uiDraggable = gesture.pickedUIElement.GetComponent<IUiDraggable>();
            if (gesture.IsTouchDown() && uiDraggable != null)
            {
                // If the current mode is a UI drag, Abort raises Complete, which already swaps in
                // a CameraDragMode; StartDragMode then cleans that one up and replaces it.
                Drag.Abort();

                Debug.Log("dragging ui!");
                StartDragMode(new DraggingUiElementMode(uiDraggable, gesture));
                return;
            }

            Drag.OnOverUiElement(gesture);
        }

        private void OnForceDragMode(DragMode dragMode)
        {
            Drag.Abort();
            StartDragMode(dragMode);
        }

        private T StartMode<T>() where T : DragMode, new()
        {
            var mode = new T();

            StartDragMode(mode);

            return mode;
        }

        private void StartDragMode(DragMode dragMode)
        {
            // The old mode is cleaned up before it is replaced, injection and the EventSystem come
            // before Start so the mode can use them, and Complete is hooked last.
            Drag?.CleanUp();

            Drag = dragMode;

            Binder.injector.Inject(Drag, false);

            Drag.EventSystem = eventSystem;

            Drag.Start();

            Drag.Complete += ResetDragMode;
        }

        private void OnTouchStart(Gesture gesture)
        {
            // The null-conditional covers touches that pick no UI element, and the parent search
            // lets a draggable's child elements start its drag.
            var uiDraggable = gesture.pickedUIElement?.GetComponentInParent<IUiDraggable>();

            if (gesture.touchCount > 1 && gesture.fingerIndex > 0)
            {
                return;
            }

            if (gesture.IsTouchDown() && uiDraggable != null)
            {
                Drag.Abort();
                StartDragMode(new DraggingUiElementMode(uiDraggable, gesture));
                return;
            }

            //dispatch touch location
            UserTouchedScreen.Dispatch(gesture);

            Drag.OnTouchStart(gesture);
        }

        private void OnTouchUp(Gesture gesture)
        {
            Drag.OnTouchUp(gesture);
        }

        private void ResetDragMode()
        {
            if (Drag != null)
            {
                // Unhooks the finished mode so it can't trigger another reset; on the first call
                // from Start, Drag is still null.
                Drag.Complete -= ResetDragMode;
            }
            StartMode<CameraDragMode>();
        }

        private void OnDragEnd(Gesture gesture)
        {
            Drag.OnDragEnd(gesture);
        }

        private void OnLongTapStart(Gesture gesture)
        {
        }

        private void OnDragStart(Gesture gesture)
        {
            Drag.OnDragStart(gesture);
        }

        private void OnDrag(Gesture gesture)
        {
            Drag.OnDrag(gesture);
        }
    }

    /// <summary>
    /// Signal carrying the gesture of each primary touch start that doesn't begin a UI element
    /// drag.
    /// </summary>
    public class UserTouchedScreen : strange.extensions.signal.impl.Signal<Gesture>
    {
    }

    /// <summary>
    /// Signal carrying the gesture of taps that no ITappable consumed while taps aren't blocked.
    /// </summary>
    public class UserTappedOnScreen : strange.extensions.signal.impl.Signal<Gesture>
    {
    }
}
