// Stands in for EasyTouch (HedgehogTeam.EasyTouch): the gesture data and the static gesture events.
// Nothing reads touches here; a player's gesture is raised with EasyTouch.RaiseEvent (the tests
// do), which sets the gesture's type and calls the handlers of that event.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
        public int fingerIndex;
        public int touchCount;
        public Vector2 startPosition;
        public Vector2 position;
        public GameObject pickedUIElement;
    }

    public class Gesture : BaseFinger
    {
        public EasyTouch.EvtType type = EasyTouch.EvtType.None;
        public float deltaPinch;
        public float twistAngle;
    }

    public class EasyTouch
    {
        /// <summary>
        /// Holds only the event types this stub raises; EasyTouch's own EvtType has more, such as
        /// On_TouchDown and On_DoubleTap.
        /// </summary>
        public enum EvtType
        {
            None,
            On_TouchStart,
            On_TouchUp,
            On_SimpleTap,
            On_LongTapStart,
            On_DragStart,
            On_Drag,
            On_DragEnd,
            On_Twist,
            On_PinchIn,
            On_PinchOut,
            On_OverUIElement,
            On_UIElementTouchUp
        }

        public delegate void TouchStartHandler(Gesture gesture);

        public delegate void TouchUpHandler(Gesture gesture);

        public delegate void SimpleTapHandler(Gesture gesture);

        public delegate void LongTapStartHandler(Gesture gesture);

        public delegate void DragStartHandler(Gesture gesture);

        public delegate void DragHandler(Gesture gesture);

        public delegate void DragEndHandler(Gesture gesture);

        public delegate void TwistHandler(Gesture gesture);

        public delegate void PinchInHandler(Gesture gesture);

        public delegate void PinchOutHandler(Gesture gesture);

        public delegate void OverUIElementHandler(Gesture gesture);

        public delegate void UIElementTouchUpHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;

        public static event TouchUpHandler On_TouchUp;

        public static event SimpleTapHandler On_SimpleTap;

        public static event LongTapStartHandler On_LongTapStart;

        public static event DragStartHandler On_DragStart;

        public static event DragHandler On_Drag;

        public static event DragEndHandler On_DragEnd;

        public static event TwistHandler On_Twist;

        public static event PinchInHandler On_PinchIn;

        public static event PinchOutHandler On_PinchOut;

        public static event OverUIElementHandler On_OverUIElement;

        public static event UIElementTouchUpHandler On_UIElementTouchUp;

        /// <summary>Raises a gesture event, as a touch on the device would (for the host).</summary>
        public static void RaiseEvent(EvtType evnt, Gesture gesture)
        {
            gesture.type = evnt;
            switch (evnt)
            {
                case EvtType.On_TouchStart:
                    On_TouchStart?.Invoke(gesture);
                    break;
                case EvtType.On_TouchUp:
                    On_TouchUp?.Invoke(gesture);
                    break;
                case EvtType.On_SimpleTap:
                    On_SimpleTap?.Invoke(gesture);
                    break;
                case EvtType.On_LongTapStart:
                    On_LongTapStart?.Invoke(gesture);
                    break;
                case EvtType.On_DragStart:
                    On_DragStart?.Invoke(gesture);
                    break;
                case EvtType.On_Drag:
                    On_Drag?.Invoke(gesture);
                    break;
                case EvtType.On_DragEnd:
                    On_DragEnd?.Invoke(gesture);
                    break;
                case EvtType.On_Twist:
                    On_Twist?.Invoke(gesture);
                    break;
                case EvtType.On_PinchIn:
                    On_PinchIn?.Invoke(gesture);
                    break;
                case EvtType.On_PinchOut:
                    On_PinchOut?.Invoke(gesture);
                    break;
                case EvtType.On_OverUIElement:
                    On_OverUIElement?.Invoke(gesture);
                    break;
                case EvtType.On_UIElementTouchUp:
                    On_UIElementTouchUp?.Invoke(gesture);
                    break;
            }
        }
    }
}
