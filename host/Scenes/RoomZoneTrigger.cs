using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using UnityEngine;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The room's zone trigger (a trigger collider over the room's floor in the scene): the camera's
    /// focus point entering the room calls RoomView.RoomZoneTriggerEnter, leaving it
    /// RoomZoneTriggerExit, as the physics' trigger messages do. It reacts once the game is in its
    /// Game state (the presenters listen by then).
    /// </summary>
    public sealed class RoomZoneTrigger : MonoBehaviour
    {
        private bool inside;

        private void Update()
        {
            var camera = CameraController.instance as CameraController;
            var context = FindObjectOfType<GameModeRoot>()?.context as GameModeContext;
            if (camera == null || context?.Binder == null || !context.Binder.GetInstance<Game>().HasStarted) return;

            // The collider covers the floor (from the room's corner to its far corner, on the
            // negative side in a flipped room) and a cell past its edges.
            var conductor = GetComponent<RoomConductor>();
            float cell = conductor.coordsMapper.cellSize;
            var corner = conductor.coordsMapper.ConvertPositionFromRoomCooordinates(conductor.RoomSetupDataInfo.maxSizeInCells);
            var point = transform.InverseTransformPoint(camera.LookAtPoint);
            bool now = Within(point.x, corner.x, cell) && Within(point.z, corner.z, cell);
            if (now == inside) return;

            inside = now;
            var view = GetComponent<RoomView>();
            if (inside) view.RoomZoneTriggerEnter();
            else view.RoomZoneTriggerExit();
        }

        private static bool Within(float value, float corner, float margin)
        {
            return value >= Mathf.Min(0f, corner) - margin && value <= Mathf.Max(0f, corner) + margin;
        }
    }
}
