/*
 * Animates the camera to a room's view, raising FinishEvent when the movement completes, or at
 * once together with Finish when that room is already active. The target is the world position
 * from the first IWorldPositionProvider under the room object's parent, or else the room object's
 * own position. Zoom and rotation are applied only when they are set.
 */
using HutongGames.PlayMaker;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class MoveCameraToRoomStep : TutorialStep
    {
        [Inject] public IRoomManager RoomManager { get; set; }

        public RoomType RoomType;
        public FsmEvent FinishEvent;
       
        public FsmFloat Zoom;
        public FsmFloat Rotation;

        public bool UseTransform;

        public override void OnEnter()
        {
            base.OnEnter();

            var room = RoomType.ToString();

            //Если мы в необходимой комнате то сразу же завершиться ивент
            if (Presenter.clubInteractionProvider.activeRoomName == room) {
                Fsm.Event(FinishEvent);
                Finish();
                return;
            }
                
            var roomView = Presenter.clubInteractionProvider.GetRoom(room);

            // GetComponentInChildren searches the parent and its active descendants depth first,
            // so the first provider found decides the target.
            var c = roomView.RoomObject.transform.parent
                   .GetComponentInChildren<IWorldPositionProvider>()
                   ?.GetWorldPosition();
            var position = c ?? roomView.RoomObject.transform.position;
            
            
            // UseTransform discards the provider's position and uses the room object's position
            // instead.
            if (UseTransform) {
                position = roomView.RoomObject.transform.position;
            }
            
            // Unlike the point and transform steps, this step does not flatten the height to 0.
            var movement =
                new CameraMovement {
                    Position = position,
                    OnComplete = result => Fsm.Event(FinishEvent),
                };

            if (!Zoom.IsNone)
            {
                movement.Zoom = Zoom.Value;
            }

            if (!Rotation.IsNone)
            {
                movement.Rotation = Rotation.Value;
            }
            Debug.Log($"starting {movement.GetHashCode()}");
            CameraController.instance.Animate(movement);
        }
    }
}
